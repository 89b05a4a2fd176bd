using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace CommonWPFLib
{
	/// <summary>
	/// The open file dialog, started in a given folder when that folder exists.
	/// </summary>
	public class DlgOpenFile
	{
		OpenFileDialog dlg = new OpenFileDialog();

		public Window Owner { get; set; }

		public DlgOpenFile(string folder, bool multiselect, bool checkFileExists)
		{
			if (Directory.Exists(folder))
				dlg.InitialDirectory = folder;
			dlg.Multiselect = multiselect;
			dlg.CheckFileExists = checkFileExists;
		}

		public bool? ShowDialog()
		{
			return Owner == null ? dlg.ShowDialog() : dlg.ShowDialog(Owner);
		}

		public string[] SelectedFiles
		{
			get { return dlg.FileNames; }
		}

		public string SelectedFolder
		{
			get { return Path.GetDirectoryName(dlg.FileName); }
		}
	}
}
