#region Using Directives
#endregion

namespace LJPicUploader {
  public partial class App {
  }
}
