namespace TordaNex.DatabaseTest
{
    using System.Diagnostics;
    using System.Windows;

    /// <summary>
    /// Shows the settings with their commands, and the trace output (instance scan, database list,
    /// backup, restore) in a document below them.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The listener comes first, so the settings' first scans are already shown.
            Trace.Listeners.Add(new FlowDocumentTraceListener(traceDocument));
            settingsControl.Settings = ExtendedSettings.Default;
        }
    }
}
