/*
 * Checks that ImageFile objects survive a Json.NET round trip with their path, upload success and
 * URL intact, and that IsSelected reads false once the list is restored.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xunit;

namespace LJPicUploader.Tests
{
	public class HistoryTests
	{
		[Fact]
		public void RestoredPicturesKeepTheirResultsAndComeBackUnchecked()
		{
			var list = new ObservableCollection<ImageFile> { new ImageFile("a.jpg") { Success = true, UploadResult = "http://x/a" } };
			var restored = JsonConvert.DeserializeObject<ObservableCollection<ImageFile>>(JsonConvert.SerializeObject(list));

			var pic = Assert.Single(restored);
			Assert.Equal("a.jpg", pic.FilePath);
			Assert.True(pic.Success);
			Assert.Equal("http://x/a", pic.UploadResult);
			Assert.False(pic.IsSelected);
		}
	}
}
