/*
 * Shows every log record in a text block, coloured by severity, by registering Write as a callback
 * on the ALL channel when the window is built. While PreventClose is true, closing only hides the
 * window, so the text collected so far survives and the window can be shown again.
 */
#region Using Directives

using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using UnivUtils.Logging;

#endregion

namespace LJPicUploader {
  public partial class LogWindow: Window {
    public bool PreventClose;

    public LogWindow() {
      PreventClose = true;

      InitializeComponent();
      Log.AddChannel( "ALL", new CallbackChannel( Write ) );
    }

    public void Write( LogRecord rec ) {
      // Log records may come from any thread; the UI update is queued to the dispatcher thread
      // in arrival order, without blocking the caller.
      this.Dispatcher.InvokeAsync( () => {
        // Severities other than the five listed stay black.
        Brush brush = Brushes.Black;
        switch( rec.severity ) {
          case "ERROR":
            brush = Brushes.Red;
            break;
          case "TRACE":
            brush = Brushes.DarkGray;
            break;
          case "DEBUG":
            brush = Brushes.BlueViolet;
            break;
          case "WARN":
            brush = Brushes.Coral;
            break;
          case "INFO":
            brush = Brushes.Green;
            break;
        }
        Run r = new Run( rec.ToString() ) { Foreground = brush };

        lock( txtLog ) {
          txtLog.Inlines.Add( r );
          txtLog.Inlines.Add( new LineBreak() );
        }
      } );
    }

    /// <summary>
    /// The close goes ahead only when PreventClose is false.
    /// </summary>
    private void Window_Closing( object sender, CancelEventArgs e ) {
      if( PreventClose ) {
        e.Cancel = true;
        Hide();
      }
    }
  }
}
