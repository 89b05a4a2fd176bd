/*
 * One picture-list entry; IsSelected is kept out of the history JSON and the JSON constructor
 * leaves it false, so restored entries come back unchecked.
 */
using Newtonsoft.Json;

namespace LJPicUploader
{
  public class ImageFile
  {
    [JsonIgnore]
    public bool IsSelected { get; set; }
    public string FilePath { get; set; }
    public bool Success { get; set; }
    public string UploadResult { get; set; }
    public ImageFile(string path)
    {
      FilePath = path;
      IsSelected = true;
    }
    [JsonConstructor]
    private ImageFile() { }
  }
}
