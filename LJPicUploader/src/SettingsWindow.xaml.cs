/*
 * Edits the application settings: the fields bind to Properties.Settings.Default. The password is
 * stored encrypted in LJPsw with MainWindow.PasswordKey; it is decrypted into the box on open and
 * encrypted back on close. An optional section name passed to the constructor is kept until
 * Window_Loaded, when the visual tree exists. It then expands the first Expander whose Tag matches
 * it.
 */
#region Using Directives

using CommonWPFLib;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using UnivUtils.Extension;

#endregion

namespace LJPicUploader {
  /// <summary>
  /// Interaction logic for SettingsWindow.xaml
  /// </summary>
  public partial class SettingsWindow: Window {
    private string SectionToExpand;

    public SettingsWindow( string expandSection = null ) {
      InitializeComponent();
      // The user, URL template and history fields are bound two-way to the settings.
      DataContext = Properties.Settings.Default;

      try {
        // Any exception from decryption leaves the box empty instead of stopping the window from
        // opening.
        txtPsw.Password = UnivUtils.Cryptography.Crypto.Decrypt( Properties.Settings.Default.LJPsw,
                                                      MainWindow.PasswordKey );
      }
      catch {
        txtPsw.Password = "";
      }

      SectionToExpand = expandSection;
    }

    private void Window_Loaded( object sender, RoutedEventArgs e ) {
      if( !SectionToExpand.Is0() )
        foreach( var exp in WPHelper.FindVisualChildren<Expander>( this ) ) {
          if( ((string)exp.Tag).iEq( SectionToExpand ) ) {
            exp.IsExpanded = true;
            break;
          }
        }
    }

    private void PasswordBox_PasswordChanged( object sender, RoutedEventArgs e ) {
      txtPsw.ToolTip = txtPsw.Password;
    }

    private void Window_Closing( object sender, CancelEventArgs e ) {
      Properties.Settings.Default.LJPsw = UnivUtils.Cryptography.Crypto.Encrypt( txtPsw.Password,
                                                                       MainWindow.PasswordKey );
    }
  }
}
