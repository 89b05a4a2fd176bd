/*
 * Callback signature taking the current progress value as an int.
 */
namespace LJPicUploader
{
  internal delegate void ReportProgressCallback(int currValue);
}
