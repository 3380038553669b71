/*
 * Shows the ColorPicker named cPicker in a modal window with OK and Cancel buttons, passing its
 * colour options straight through as properties. The caller sets StartingColor and SolidColorOnly,
 * opens the dialog with ShowDialog, and reads SelectedColor when the result is true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Interaction logic for ColorPickerDialog.xaml
    /// </summary>
    public partial class ColorPickerDialog : Window
    {

        public ColorPickerDialog( bool simple )
        {
            InitializeComponent();

            cPicker.Simple = simple;

            // Simple mode shrinks the window to 400 by 220; otherwise it keeps its default size.
            if (simple)
            {
                this.Width = 400;
                this.Height = 220;
            }

            // When a main window exists, the dialog is owned by it and centred over it, which
            // keeps the dialog above it; otherwise it is centred on screen.
            if ( Application.Current != null && Application.Current.MainWindow != null )
            {
                Owner = Application.Current.MainWindow;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;   
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

        }

        private void okButtonClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            DialogResult = true;
            this.Close();
        }

        private void cancelButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        public Color SelectedColor
        {
            get
            {
                return cPicker.SelectedColor;
            }
        }

        /// <summary>
        /// Reads and writes the picker's PreviousColor, so the picker can show it as the colour
        /// being replaced.
        /// </summary>
        public Color StartingColor 
        { 
            get { return cPicker.PreviousColor; }
            set { cPicker.PreviousColor = value; }
        }

        public bool SolidColorOnly
        {
            get { return cPicker.SolidColorOnly; }
            set { cPicker.SolidColorOnly = value; }
        }
    }
}
