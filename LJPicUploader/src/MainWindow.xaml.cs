/*
 * Gathers picture files into picsList, which lbxFiles shows and which can be kept in history.json,
 * uploads the checked ones one by one through LJ, and copies the results formatted by a template.
 * Files arrive as command-line arguments (for example from the SendTo shortcut), from the add
 * dialog, or by walking folders. Uploads run on a worker task: UI updates go through the
 * Dispatcher, and the list is refreshed by hand afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.IO;
using System.Reflection;
using static UnivUtils.Extension.Extensions;
using UnivUtils.Logging;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using UnivUtils.Cryptography;
using CommonWPFLib;

namespace LJPicUploader
{
  public partial class MainWindow : Window
  {
    internal const string PasswordKey = "PASSWORD-KEY-PLACEHOLDER";

    /// <summary>
    /// IsPictureFile upper-cases the file's extension first, so photo.jpg matches .JPG; a name with
    /// no extension gives an empty string, which matches nothing.
    /// </summary>
    private static string[] picExts = new string[] { ".BMP", ".GIF", ".ICO", ".JPEG", ".JPG", ".PNG", ".WDP", ".TIF", ".TIFF" };

    /// <summary>
    /// Bound as lbxFiles.ItemsSource; adds and removes show at once, but field changes inside an
    /// entry need lbxFiles.Items.Refresh.
    /// </summary>
    private ObservableCollection<ImageFile> picsList;

    private LogWindow log = new LogWindow();

    /// <summary>
    /// Hides the hint once, 1.5 s after ShowHint; Elapsed comes on a pool thread, so its handler
    /// goes through the Dispatcher.
    /// </summary>
    private System.Timers.Timer timerListHint = new System.Timers.Timer(1500) { AutoReset = false };

    private string StatusText
    {
      set
      {
        Dispatcher.Invoke(() => { txtStatusInfo.Text = value; });
      }
    }

    /// <summary>
    /// No Dispatcher here, so UploadReportCallback wraps it in Dispatcher.Invoke.
    /// </summary>
    private int CurrProgress
    {
      set { prgStatusUpload.Value = value; }
    }

    private string HistoryPath
    {
      get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "history.json"; }
    }

    public MainWindow()
    {
      InitializeComponent();
      Title = Title + Assembly.GetExecutingAssembly().GetName().Version;
      LJ.report = UploadReportCallback;
      RegisterSendTo();

      if (Properties.Settings.Default.KeepHistory && File.Exists(HistoryPath))
      {
        try
        {
          // On failure picsList stays null and the next line starts an empty list, as it also does
          // for a file holding JSON null.
          picsList = JsonConvert.DeserializeObject<ObservableCollection<ImageFile>>(File.ReadAllText(HistoryPath));
        }
        catch (Exception ex)
        {
          MessageBox.Show("Unable to recover history:\n" + ex.Message);
        }
      }
      picsList = picsList ?? new ObservableCollection<ImageFile>();
      lbxFiles.ItemsSource = picsList;
      timerListHint.Elapsed += timerListHint_Elapsed;
      // Skip(1) drops the executable path; picsList must already exist at this point.
      ParseFiles(Environment.GetCommandLineArgs().Skip(1));
    }

    /// <summary>
    /// Called from UploadPic on the worker task, hence the Dispatcher; the bar's maximum becomes
    /// the file's size in bytes.
    /// </summary>
    private void InitProgress(long MaxValue)
    {
      Dispatcher.Invoke(() =>
      {
        if (prgStatusUpload.Visibility != Visibility.Visible)
          prgStatusUpload.Visibility = Visibility.Visible;
        prgStatusUpload.Value = 0;
        prgStatusUpload.Maximum = MaxValue;
      });
    }

    /// <summary>
    /// Only called after the await in UploadPics_Click, back on the UI thread.
    /// </summary>
    private void FinishProgress()
    {
      prgStatusUpload.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Adds existing picture files not yet listed (paths compared with iEq) and recurses into
    /// folders; every other path is skipped silently.
    /// </summary>
    private void ParseFiles(IEnumerable<string> files)
    {
      foreach (string somePath in files)
      {
        if (Directory.Exists(somePath))
        {
          ParseFiles(Directory.EnumerateDirectories(somePath).Concat(Directory.EnumerateFiles(somePath)));
        }
        else if (File.Exists(somePath) && IsPictureFile(somePath))
        {
          if (!picsList.Any(f => f.FilePath.iEq(somePath)))
            picsList.Add(new ImageFile(somePath));
        }
      }
    }

    private bool IsPictureFile(string path)
    {
      return picExts.Contains(Path.GetExtension(path).ToUpperInvariant());
    }

    /// <summary>
    /// Files sent through this SendTo shortcut reach the constructor as command-line arguments;
    /// nothing is done when the shortcut already exists.
    /// </summary>
    private void RegisterSendTo()
    {
      string linkPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo) + "\\LJUpload.lnk";
      if (File.Exists(linkPath))
        return;

      var shell = (IWshRuntimeLibrary.IWshShell_Class)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("F935DC22-1CF0-11D0-ADB9-00C04FD58A0B")));
      var shortcut = shell.CreateShortcut(linkPath) as IWshRuntimeLibrary.IWshShortcut;
      shortcut.TargetPath = Assembly.GetExecutingAssembly().Location;
      shortcut.WindowStyle = 1;
      shortcut.Description = "Upload pictures to LiveJournal";
      shortcut.WorkingDirectory = Path.GetDirectoryName(shortcut.TargetPath);
      shortcut.Save();
    }

    private void ShowHint(string text)
    {
      txtListHint.Text = text;
      adoListHint.IsAdornerVisible = true;
      timerListHint.Start();
    }

    private void timerListHint_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      Dispatcher.Invoke(() => { adoListHint.IsAdornerVisible = false; });
    }

    private void UploadReportCallback(int progress)
    {
      Dispatcher.Invoke(() => { CurrProgress = progress; });
    }

    /// <summary>
    /// Whatever path the worker task takes, the steps after the await still hide the progress bar,
    /// refresh the list, clear the password and re-enable the button.
    /// </summary>
    private async void UploadPics_Click(object sender, RoutedEventArgs e)
    {
      LJ.user = Properties.Settings.Default.LJUser;
      try
      {
        LJ.psw = Crypto.Decrypt(Properties.Settings.Default.LJPsw, PasswordKey);
      }
      catch
      {
        // A decrypt failure becomes null, so the check below stops the run.
        LJ.psw = null;
      }

      if (LJ.user.Is0() || LJ.psw.Is0())
      {
        MessageBox.Show("User/password must be specified!");
        OpenSettings("auth");
        return;
      }

      // Snapshot taken on the UI thread, so the worker never enumerates picsList while it changes.
      ImageFile[] pics = picsList.Where(it => it.IsSelected).ToArray();
      int PicsCount = pics.Length;
      if (PicsCount == 0)
      {
        MessageBox.Show("No pictures is checked to upload.");
        return;
      }

      // The button stays disabled until this run ends, so a second run cannot clear the password
      // under it.
      ((Button)sender).IsEnabled = false;
      await Task.Run(() =>
      {
        StatusText = "Getting upload tokens...";
        Stack<string> challenges;
        try
        {
          // One challenge is fetched per selected picture up front, and each upload pops exactly
          // one; a reply with fewer challenges is reported as an error before any upload.
          challenges = new Stack<string>(LJ.GetChallenges(PicsCount));
          if (challenges.Count < PicsCount)
            throw new LJException("The server sent fewer upload tokens than pictures.");
        }
        catch (LJException ex)
        {
          // Returning here still runs the cleanup after the await.
          Log.Error("Error (" + ex.code + ") getting challenges:\n" + ex.Message, false, 1);
          StatusText = ex.Message;
          return;
        }
        catch (Exception ex)
        {
          MessageBox.Show("Serious error!\n" + ex.Message);
          return;
        }

        int uploaded = 0;
        StatusText = "Pics: 0 / " + PicsCount;
        // UploadPic catches its own errors, so the loop goes on and counts attempts: with 3
        // pictures and the second failing, the status ends at Pics: 3 / 3.
        foreach (ImageFile pic in pics)
        {
          UploadPic(pic, challenges.Pop());
          uploaded++;
          StatusText = "Pics: {0} / {1}".F(uploaded, PicsCount);
        }
      });

      FinishProgress();
      // ImageFile raises no change events, so new results and cleared checkboxes show only after
      // this refresh.
      lbxFiles.Items.Refresh();
      LJ.psw = null;
      ((Button)sender).IsEnabled = true;
    }

    /// <summary>
    /// A success stores the returned string and unchecks the picture, so a rerun skips it; a
    /// failure leaves it checked with the error message as UploadResult.
    /// </summary>
    private void UploadPic(ImageFile pic, string challenge)
    {
      Log.Info("Uploading " + pic.FilePath, 1);
      try
      {
        FileInfo info = new FileInfo(pic.FilePath);
        InitProgress(info.Length);
        pic.UploadResult = LJ.UploadPic(pic.FilePath, challenge);
        pic.Success = true;
        pic.IsSelected = false;
      }
      catch (LJException ex)
      {
        Log.Error("Error (" + ex.code + ") uploading pics: " + ex.Message, false, 1);
        pic.UploadResult = ex.Message;
        pic.Success = false;
      }
      catch (Exception ex)
      {
        Log.Error("Panic! " + ex.Message, false, 1);
        pic.UploadResult = ex.Message;
        pic.Success = false;
      }
    }

    private void AddPicture_Click(object sender, RoutedEventArgs e)
    {
      var dlg = new DlgOpenFile(Properties.Settings.Default.LastUsedDir, true, true) { Owner = this };
      if (dlg.ShowDialog() != true)
        return;

      // Kept in memory; written to disk by Settings.Save when the window closes.
      Properties.Settings.Default.LastUsedDir = dlg.SelectedFolder;
      ParseFiles(dlg.SelectedFiles);
    }

    private void CopyUploadResult_Click(object sender, RoutedEventArgs e)
    {
      // The button lives in the item template, so its ContentPresenter's Content is that row's
      // ImageFile.
      string text = ((ImageFile)((sender as Button).TemplatedParent as ContentPresenter).Content).UploadResult;
      string template = string.IsNullOrWhiteSpace(Properties.Settings.Default.ExportHTMLTemplate) ? "$u\n" : Properties.Settings.Default.ExportHTMLTemplate;
      // Each $u is replaced: template [$u] with result abc gives [abc]; an empty template setting
      // falls back to the value plus a newline.
      text = template.Replace("$u", text);
      Clipboard.SetDataObject(text);
      ShowHint("Copied!");
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      if (Properties.Settings.Default.KeepHistory)
      {
        try
        {
          File.WriteAllText(HistoryPath, JsonConvert.SerializeObject(picsList));
        }
        catch (Exception ex)
        {
          MessageBox.Show("Unable to save history:\n" + ex.Message);
        }
      }
      log.PreventClose = false;
      log.Close();
      // Saved last, so LastUsedDir and other changes made this session persist.
      Properties.Settings.Default.Save();
    }

    private void RemovePicture_Click(object sender, RoutedEventArgs e)
    {
      // Copied to an array first, since removing from picsList during its own enumeration would
      // throw.
      ImageFile[] selected = picsList.Where(it => it.IsSelected).ToArray();
      foreach (ImageFile pic in selected)
        picsList.Remove(pic);
    }

    private void AllItems_Checked(object sender, RoutedEventArgs e)
    {
      // An indeterminate (null) state counts as unchecked.
      bool check = (sender as CheckBox).IsChecked == true;
      foreach (ImageFile pic in picsList)
        pic.IsSelected = check;
      lbxFiles.Items.Refresh();
    }

    private void ShowLog_Click(object sender, RoutedEventArgs e)
    {
      log.Show();
    }

    private void Settings_Click(object sender, RoutedEventArgs e)
    {
      OpenSettings(null);
    }

    private void OpenSettings(string ExpandSection = null)
    {
      new SettingsWindow(ExpandSection) { Owner = this }.ShowDialog();
    }

    private void ExportURL_Click(object sender, RoutedEventArgs e)
    {
      string text = "";
      string template = string.IsNullOrWhiteSpace(Properties.Settings.Default.ExportHTMLTemplate) ? "$u\n" : Properties.Settings.Default.ExportHTMLTemplate;
      // Only checked, successful entries are joined: results a and b with template $u\n give
      // a\nb\n.
      foreach (string url in picsList.Where(it => it.IsSelected && it.Success).Select(it => it.UploadResult))
        text += template.Replace("$u", url);

      // With nothing to export the clipboard stays as it was and no hint appears.
      if (!text.Is0())
      {
        Clipboard.SetDataObject(text);
        ShowHint("Copied!");
      }
    }

    private void OnFilePath_Clicked(object sender, MouseButtonEventArgs e)
    {
      ImageFile pic = (ImageFile)((sender as FrameworkElement).TemplatedParent as ContentPresenter).Content;
      // A file moved or deleted since it was listed is ignored on click.
      if (File.Exists(pic.FilePath))
        Process.Start(pic.FilePath);
    }

    private void OnHelp_Clicked(object sender, MouseButtonEventArgs e)
    {
      // If the help file is absent beside the executable, the click does nothing.
      string helpPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "LJPicUp_help.chm";
      if (File.Exists(helpPath))
        Process.Start(helpPath);
    }
  }
}
