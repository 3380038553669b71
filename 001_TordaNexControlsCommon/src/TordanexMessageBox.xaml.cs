/*
 * A minimal window that shows a message string. CloseCmd and Message are set before
 * InitializeComponent, so the XAML bindings to the window itself find them already filled in.
 */
using System.Windows;
using System.Windows.Controls;
using TordaNex.Controls.Common.Commands;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Simple message box
    /// </summary>
    public partial class TordanexMessageBox : Window
    {
        public TordanexMessageBox(string message)
        {
            CloseCmd = new RelayCommand(Close);

            Message = message;
            DataContext = this;
            InitializeComponent();
        }

        public RelayCommand CloseCmd { get; private set; }

        public string Message { get; private set; }
    }
}
