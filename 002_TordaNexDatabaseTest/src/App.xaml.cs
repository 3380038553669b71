/*
 * Handles startup and shutdown of the test tool: startup sets the default message box title, runs
 * the base startup and then checks the per-user settings, and exit saves those settings. The check
 * copies values from an earlier settings version once. If loading the settings throws, it offers
 * to delete the broken settings file or folders and restart the process, and it ends the program
 * in either case.
 */
namespace TordaNex.DatabaseTest
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using TordaNex.Controls.Common;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            MessageBoxTitles.NoneTitle = "TordaNex Database Access Test Tool";

            base.OnStartup(e);


            // Runs after base.OnStartup; reading Settings.Default is what exposes a corrupt
            // settings file, and CheckUserConfig's catch turns that into the reset prompt.
            CheckUserConfig();
        }

        private static void CheckUserConfig()
        {
            try
            {
                var p = DatabaseTest.Properties.Settings.Default;
                // When the flag is set, Upgrade copies values from the previous version's
                // settings, and clearing and saving the flag stops the copy from repeating on
                // later starts.
                if (p.CallUpgrade)
                {
                    p.Upgrade();
                    p.CallUpgrade = false;
                    p.Save();
                }
            }
            catch (System.Exception e)
            {
                const string appName = "QualityLink";
                var msg = $"{appName} has detected that your user settings file is corrupted. " +
                          "This may be due to a crash or improper exiting of the program. " +
                          $"{appName}" + " must reset your user settings in order to continue.\n\n" +
                          "Click Yes to reset your user settings and restart " + appName + ".\n\n" +
                          "Click No if you wish repair it manually or to rescue information before proceeding.";
                if (ExtendedTordaNexMessageBox.ShowMessageBox(msg,
                        "Corrupt user settings",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // When the thrown exception wraps a ConfigurationErrorsException, that
                        // inner exception carries the path of the broken file, so only that file
                        // is removed.
                        if (e.InnerException is System.Configuration.ConfigurationErrorsException ex)
                        {
                            File.Delete(ex.Filename);
                        }
                        else
                        {
                            // With no file name, every per-user settings folder of this program
                            // (named after its executable) is deleted instead.
                            var targetDir = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                "TordaNex_GmbH");
                            // Only direct children are searched, matching the executable's file
                            // name followed by anything; if the folder is missing the call throws
                            // and the error box below is shown.
                            foreach (var directory in Directory.GetDirectories(targetDir, Path.GetFileName(typeof(App).Assembly.Location) + "*", SearchOption.TopDirectoryOnly))
                            {
                                Directory.Delete(directory, true);
                            }
                        }
                    }
                    catch (System.Exception ex2)
                    {
                        // A failed delete is reported but does not stop the restart below.
                        ExtendedTordaNexMessageBox.ShowMessageBox(ex2.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // Restarts the app with each original argument quoted; the first entry of
                    // GetCommandLineArgs is the executable path itself and is left out.
                    Process.Start(typeof(App).Assembly.Location, string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => "\"" + a + "\"")));
                    Environment.Exit(0);                    
                }

                // Reached only when No is chosen: the program ends with the settings left as they
                // are, so they can be repaired by hand.
                Environment.Exit(0); 
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Persists settings changed during the session before the base exit handling runs.
            DatabaseTest.Properties.Settings.Default.Save();

            base.OnExit(e);
        }
    }
}
