/*
 * Runs uploads over TCP against PicServer on a free loopback port. One test fetches two challenges
 * in a single request, uploads two files and compares the bytes the server stored. The other
 * checks that a wrong password comes back as the server's login error code and that nothing is
 * stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs;
using Xunit;

namespace LJPicUploader.Tests
{
	/// <summary>
	/// LJ as MainWindow drives it, against the picture server stand-in. LJ's fields are static, so
	/// these tests stay in one class and do not run in parallel with each other.
	/// </summary>
	public class UploadTests
	{
		/// <summary>
		/// Byte i is i*7 mod 256, so the content repeats every 256 bytes.
		/// </summary>
		static string WritePicture(string dir, string name, int length)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray());
			return path;
		}

		[Fact]
		public void UploadsEachPictureWithItsOwnChallenge()
		{
			string dir = Directory.CreateTempSubdirectory().FullName;
			string[] pics = { WritePicture(dir, "small.jpg", 1000), WritePicture(dir, "large.png", 5000) };
			// Port 0 lets the system pick a free port, read back through server.Port.
			using (var server = new PicServer(0, "me", "secret"))
			{
				LJ.host = "127.0.0.1";
				LJ.port = server.Port;
				LJ.user = "me";
				LJ.psw = "secret";
				var progress = new List<int>();
				LJ.report = progress.Add;

				// The server forgets each challenge once it is used, so every upload pops its own.
				var challenges = new Stack<string>(LJ.GetChallenges(pics.Length));
				Assert.Equal(2, challenges.Count);
				var urls = new List<string>();
				foreach (string pic in pics)
				{
					progress.Clear();
					urls.Add(LJ.UploadPic(pic, challenges.Pop()));
					// The last progress value must equal the whole file length.
					Assert.Equal(new FileInfo(pic).Length, progress.Last());
					// PicServer stores pictures under the sent file name header, so this also
					// checks that the bare name was sent.
					Assert.Equal(File.ReadAllBytes(pic), server.Pictures[Path.GetFileName(pic)]);
				}
				Assert.All(urls, url => Assert.StartsWith("http://127.0.0.1:", url));
				// The server numbers uploads with a counter, so the two URLs differ.
				Assert.NotEqual(urls[0], urls[1]);
			}
		}

		[Fact]
		public void WrongPasswordGivesTheServersErrorAndKeepsNothing()
		{
			string pic = WritePicture(Directory.CreateTempSubdirectory().FullName, "a.gif", 10);
			using (var server = new PicServer(0, "me", "secret"))
			{
				LJ.host = "127.0.0.1";
				LJ.port = server.Port;
				LJ.user = "me";
				LJ.psw = "wrong";
				LJ.report = null;

				var ex = Assert.Throws<LJException>(() => LJ.UploadPic(pic, LJ.GetChallenges()[0]));
				// PicServer puts this code in its Error element for a bad login.
				Assert.Equal(PicServer.ErrAuth, ex.code);
				// The server checks the login before storing anything.
				Assert.Empty(server.Pictures);
			}
		}
	}
}
