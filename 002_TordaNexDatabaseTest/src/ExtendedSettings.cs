/*
 * Wraps the application settings as a bindable view model for the database test window. It offers
 * product names, the SQL Server instances found in the local registry and by a network browse, and
 * the databases on the selected instance, plus commands to back up and restore the selected
 * database. Changes to connection-related settings start a new database list and recompute whether
 * user and password fields are shown. Slow work runs on pool tasks, and its results are handed
 * back through the stored dispatcher before the observable collections change. Each database
 * refresh takes a generation number so that only the newest request fills the list, and busy flags
 * feed the commands' can-execute predicates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TordaNex.Controls.Common;
using TordaNex.Controls.Common.Commands;
using TordaNex.DatabaseTest.Properties;
using TordaNex.DatabaseTest.Steps;
using TordaNex.Utilities.Common;
using TordaNex.Utilities.Localization;
using Microsoft.Win32;
using MessageBox = TordaNex.Controls.Common.ExtendedTordaNexMessageBox;

namespace TordaNex.DatabaseTest
{
    internal class ExtendedSettings : BasicNotifyPropertyChanged
    {
        private static ExtendedSettings s_default;
        /// <summary>
        /// Dispatcher that receives the background results; the bound collections are changed
        /// through it rather than from pool threads.
        /// </summary>
        private readonly Dispatcher m_dispatcher;
        private bool m_showUserPw;
        private ObservableCollection<string> m_products;
        private ObservableCollection<string> m_serverInstances;
        private bool m_updateServerInstancesInProgress;
        /// <summary>
        /// Generation counter, raised for each database refresh request; a result is applied only
        /// while its generation still equals this value.
        /// </summary>
        private int m_updateServerDatabases;
        /// <summary>
        /// Generation of the last refresh whose result was applied; when it differs from the
        /// counter, a refresh is running.
        /// </summary>
        private int m_updateServerDatabasesCompleted;
        private readonly ObservableCollection<string> m_serverDatabases;
        private bool m_serverDatabaseBackupInProgress;
        private bool m_serverDatabaseRestoreInProgress;

        public static ExtendedSettings Default
        {
            get
            {
                // Created on first read with no dispatcher, so it binds to the dispatcher of
                // whichever thread reads Default first.
                if (s_default is null)
                {
                    s_default = new ExtendedSettings(Settings.Default, null);
                }

                return s_default;
            }
        }

        public ExtendedSettings(Settings settings, Dispatcher dispatcher)
        {
            Settings = settings;
            Settings.PropertyChanged += SettingsOnPropertyChanged;
            m_dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
            // Must exist before the next call: with an empty server instance,
            // UpdateServerDatabases clears this collection synchronously within the call, and that
            // call also reads Settings, which is assigned above.
            m_serverDatabases = new ObservableCollection<string>();
            UpdateServerDatabases();
            UpdateServerInstancesCommand = new RelayCommand(UpdateServerInstances, () => UpdateServerInstancesFinished);
            UpdateServerDatabasesCommand = new RelayCommand(UpdateServerDatabases, () => ServerDatabaseUpdateFinished);
            // Backup and restore are offered only while neither of them runs.
            Func<bool> noBackupOrRestoreRuns = () => ServerDatabaseBackupFinished && ServerDatabaseRestoreFinished;
            ServerDatabaseBackupCommand = new RelayCommand(BackupServerDatabases, noBackupOrRestoreRuns);
            ServerDatabaseRestoreCommand = new RelayCommand(RestoreServerDatabases, noBackupOrRestoreRuns);
            UpdateShowUserPw();
        }

        private void SettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Every connection-related setting restarts the database refresh, since the old
                // list may not match the new server or credentials; all other settings are ignored
                // here.
                case nameof(Settings.ServerInstance):
                case nameof(Settings.Product):
                case nameof(Settings.IntegratedSecurity):
                case nameof(Settings.DefaultTechnicalUser):
                case nameof(Settings.Password):
                case nameof(Settings.User):
                    UpdateServerDatabases();
                    UpdateShowUserPw();
                    break;
            }
        }

        /// <summary>
        /// User and password are needed only when neither integrated security nor the default
        /// technical user is selected: false and false gives true, and either one true gives false.
        /// </summary>
        private void UpdateShowUserPw() => ShowUserPw = !Settings.IntegratedSecurity && !Settings.DefaultTechnicalUser;

        #region Settings

        public Settings Settings { get; }

        public bool ShowUserPw
        {
            get => m_showUserPw;
            set
            {
                // Raises the change on every set, even when the value is unchanged.
                m_showUserPw = value;
                OnPropertyChanged(nameof(ShowUserPw));
            }
        }

        #endregion

        #region Products

        public IList<string> Products
        {
            get
            {
                // Filled once with two fixed names on first read; later reads return the same
                // collection.
                if (m_products is null)
                {
                    m_products = new ObservableCollection<string>();
                    m_products.Add("ProofRunner");
                    m_products.Add("Proofiler");
                }

                return m_products;
            }
        }

        #endregion Products

        #region Server Instances

        public IList<string> ServerInstances
        {
            get
            {
                // The first read creates the collection and starts the instance scan, so scanning
                // begins when a binding first asks for the list.
                if (m_serverInstances is null)
                {
                    m_serverInstances = new ObservableCollection<string>();
                    UpdateServerInstances();
                }

                return m_serverInstances;
            }
          
        }

        private void UpdateServerInstances()
        {
            // Cleared first so that the refresh command rebuilds the list instead of appending to
            // it; network results are added later through the dispatcher.
            m_serverInstances.Clear();

            // get all SQL server instances from local registry
            try
            {
                // The value names under this key are the local instance names; a missing key
                // returns null and adds nothing.
                using var hklmRoot = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                if (hklmRoot != null)
                {
                    foreach (var instance in hklmRoot.GetValueNames())
                    {
                        // Local instances come from the registry value names and are listed as
                        // MACHINE\INSTANCE, the default instance (MSSQLSERVER) as MACHINE; the network
                        // scan below skips this machine so they are not listed twice.
                        m_serverInstances.Add(instance == "MSSQLSERVER" ? Environment.MachineName : Environment.MachineName + @"\" + instance);
                    }
                }
            }
            catch (Exception e)
            {
                // Registry errors are only traced, so the network scan below still runs.
                Trace.WriteLine("Unable to retrieve local SQL server instances: " + e.ReasonMessage());
            }

            // now, scan for others
            UpdateServerInstancesInProgress = true;
            // A failed scan is traced and adds nothing; either way the scan is finished.
            Task.Run(ScanServerInstances).ContinueWith((ts) =>
            {
                // we need to use the dispatcher since the ContinueWith event is called in the Task thread
                m_dispatcher.InvokeAsync(() =>
                {
                    if (ts.IsFaulted)
                    {
                        Trace.WriteLine("Unable to retrieve SQL server instances: " + ts.Exception.GetBaseException().ReasonMessage());
                    }
                    else
                    {
                        foreach (var instance in ts.Result)
                        {
                            m_serverInstances.Add(instance);
                        }
                    }

                    UpdateServerInstancesInProgress = false;
                }, DispatcherPriority.Send);
            });
        }

        /// <summary>
        /// Runs on a pool thread; it is synchronous and returns a plain list, and the network
        /// browse can take several seconds.
        /// </summary>
        private IList<string> ScanServerInstances()
        {
            // GetDataSources returns a table whose first two columns are the server name and the
            // instance name.
            var sources = SqlDataSourceEnumerator.Instance.GetDataSources();
            var list = new List<string>(sources.Rows.Count);
            foreach (DataRow source in sources.Rows)
            {
                var server = source[0] as string;
                // A row is skipped when the server name is missing, when it is this machine
                // (compared case-insensitively), or when the instance name is empty; for example,
                // server SRV01 with instance SQLEXPRESS becomes SRV01\SQLEXPRESS.
                if (string.IsNullOrEmpty(server) || string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(source[1] as string))
                {
                    continue;
                }

                list.Add(source[0] + @"\" + source[1]);
            }

            return list;
        }

        public bool UpdateServerInstancesInProgress
        {
            get => m_updateServerInstancesInProgress;
            private set
            {
                // Only a real change raises both property names and asks WPF to re-query command
                // availability.
                if (SetAndRaisePropertyChangedIfNotEqual(ref m_updateServerInstancesInProgress, value,
                    nameof(UpdateServerInstancesInProgress), nameof(UpdateServerInstancesFinished)))
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Feeds the refresh command's can-execute predicate, so the command is disabled while a
        /// scan runs.
        /// </summary>
        public bool UpdateServerInstancesFinished => !UpdateServerInstancesInProgress;

        public ICommand UpdateServerInstancesCommand { get; }

        #endregion

        #region Server Databases

        private void UpdateServerDatabases()
        {
            // Each call takes a new generation, and an earlier refresh still running finds the
            // counter moved on and drops its result; if requests 4 and 5 overlap, only 5 fills the
            // list.
            var current = Interlocked.Increment(ref m_updateServerDatabases);
            // The counter is now ahead of the completed generation, so
            // ServerDatabaseUpdateInProgress reads true and the refresh command stays disabled
            // until this generation's result is applied.
            OnPropertyChanged(nameof(ServerDatabaseUpdateInProgress), nameof(ServerDatabaseUpdateFinished));
            CommandManager.InvalidateRequerySuggested();

            // With no server instance there is nothing to query; applying a null result at once
            // empties the list and completes this generation synchronously.
            if (string.IsNullOrEmpty(Settings.ServerInstance))
            {
                // use empty list
                UpdateServerDatabases(null, current);
                return;
            }

            try
            {
                Task.Run(() =>
                {
                    // A newer request arrived before this task started, so no connection is opened
                    // and the continuation finds nothing to do.
                    if (current != m_updateServerDatabases)
                    {
                        return null;
                    }

                    SqlConnection connection = null;

                    try
                    {
                        // An Open failure is traced only for the current generation, and the
                        // unopened connection is still returned so that the continuation disposes
                        // it.
                        connection = new SqlConnection(StepHelper.GetSqlConnectionString(Settings));
                        connection.Open();
                    }
                    catch (Exception e)
                    {
                        if (current == m_updateServerDatabases)
                        {
                            Trace.WriteLine("Unable to open connection to server instance: " + e.ReasonMessage());
                        }
                    }

                    return connection;
                }).ContinueWith((t) =>
                {
                    // Only an open connection of the newest generation is queried; a failed open
                    // or a superseded request falls through to the branch that applies an empty
                    // list and disposes the connection.
                    if (t.Result?.State == ConnectionState.Open && current == m_updateServerDatabases)
                    {
                        try
                        {
                            var command = t.Result.CreateCommand();
                            // Reads the name of every database on the instance from the master
                            // catalog.
                            command.CommandText = "SELECT name FROM master.dbo.sysdatabases";
                            command.CommandType = CommandType.Text;

                            // CloseConnection ties the connection to the reader, so closing the
                            // reader in the finally also closes the connection.
                            command.ExecuteReaderAsync(CommandBehavior.CloseConnection)
                                .ContinueWith(rt =>
                                {
                                    try
                                    {
                                        var names = new List<string>();
                                        // rt.Result throws if the query faulted; the catch below
                                        // then completes the generation with an empty list.
                                        while (rt.Result.Read())
                                        {
                                            // A null name is stored as an empty string.
                                            names.Add(rt.Result[0]?.ToString() ?? "");
                                        }

                                        // The list is built on the pool thread and handed over
                                        // only if no newer request has started;
                                        // UpdateServerDatabases(names, current) checks the
                                        // generation again on the UI thread.
                                        if (current == m_updateServerDatabases)
                                        {
                                            // we need to use the dispatcher since the ContinueWith event is called in the Task thread
                                            m_dispatcher.InvokeAsync(() =>
                                            {
                                                UpdateServerDatabases(names, current);
                                            }, DispatcherPriority.Send);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        if (current == m_updateServerDatabases)
                                        {
                                            Trace.WriteLine("Unable to get databases from server instance: " + e.GetBaseException().ReasonMessage());

                                            m_dispatcher.InvokeAsync(() => { UpdateServerDatabases(null, current); },
                                                DispatcherPriority.Send);
                                        }
                                    }
                                    finally
                                    {
                                        // A faulted query has no reader to close the connection.
                                        if (rt.IsFaulted)
                                        {
                                            t.Result.Dispose();
                                        }
                                        else
                                        {
                                            rt.Result.Close();
                                        }

                                        command.Dispose();
                                    }
                                });
                        }
                        catch (Exception e)
                        {
                            // Catches exceptions thrown while creating or starting the command,
                            // before any reader exists; the current generation still completes,
                            // with an empty list.
                            if (current == m_updateServerDatabases)
                            {
                                Trace.WriteLine("Unable to get databases from server instance: " + e.ReasonMessage());

                                // we need to use the dispatcher since the ContinueWith event is called in the Task thread
                                m_dispatcher.InvokeAsync(() => { UpdateServerDatabases(null, current); },
                                    DispatcherPriority.Send);
                            }
                        }
                    }
                    else
                    {
                        // Reached for a failed open, an unopened connection or a superseded
                        // request; only the current generation is completed, with an empty list,
                        // which ends the busy state.
                        if (current == m_updateServerDatabases)
                        {
                            // use empty list

                            // we need to use the dispatcher since the ContinueWith event is called in the Task thread
                            m_dispatcher.InvokeAsync(() => { UpdateServerDatabases(null, current); },
                                DispatcherPriority.Send);
                        }

                        // Disposes the connection on this path; it is null when the task skipped
                        // opening one.
                        t.Result?.Dispose();
                    }
                });
            }
            catch (Exception e)
            {
                if (current == m_updateServerDatabases)
                {
                    Trace.WriteLine("Unable to retrieve databases: " + e.ReasonMessage());
                }
            }
        }

        /// <summary>
        /// Applies a result on the UI thread; a stale generation returns without changing anything.
        /// With the counter at 5, update 4 returns at once, while update 5 sets the completed
        /// generation to 5 and turns ServerDatabaseUpdateInProgress false.
        /// </summary>
        private void UpdateServerDatabases(IList<string> names, int update)
        {
            if (m_updateServerDatabases != update)
            {
                return;
            }

            m_updateServerDatabasesCompleted = update;

            m_serverDatabases.Clear();
            // A null result leaves the list empty, which is how failures and the no-instance case
            // appear.
            if (names != null)
            {
                foreach (var name in names)
                {
                    m_serverDatabases.Add(name);
                }
            }

            OnPropertyChanged(nameof(ServerDatabaseUpdateInProgress), nameof(ServerDatabaseUpdateFinished));
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// True while the newest requested generation differs from the last applied one, for
        /// example 6 requested and 5 applied.
        /// </summary>
        public bool ServerDatabaseUpdateInProgress => m_updateServerDatabases != m_updateServerDatabasesCompleted;

        public bool ServerDatabaseUpdateFinished => !ServerDatabaseUpdateInProgress;

        /// <summary>
        /// The same collection for the object's lifetime; it is cleared and refilled rather than
        /// replaced, so bindings to it stay attached.
        /// </summary>
        public IList<string> Databases => m_serverDatabases;

        public ICommand UpdateServerDatabasesCommand { get; }

        public ICommand ServerDatabaseBackupCommand { get; }

        public bool ServerDatabaseBackupFinished => !ServerDatabaseBackupInProgress;

        public bool ServerDatabaseBackupInProgress
        {
            get => m_serverDatabaseBackupInProgress;
            private set
            {
                if (SetAndRaisePropertyChangedIfNotEqual(ref m_serverDatabaseBackupInProgress, value,
                    nameof(ServerDatabaseBackupInProgress), nameof(ServerDatabaseBackupFinished)))
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private void BackupServerDatabases()
        {
            // Set first, so both the backup and the restore command are disabled while the backup
            // runs.
            ServerDatabaseBackupInProgress = true;

            try
            {
                // Captures the current synchronization context so that both continuations run on
                // the UI thread; it throws when there is none, and the catch below reports that.
                var context = TaskScheduler.FromCurrentSynchronizationContext();

                // The worker returns a message and a success flag, the handler shows it on the UI
                // thread, and the last continuation clears the busy flag whether or not the
                // earlier steps faulted.
                Task.Run(BackupServerDatabasesImpl)
                    .ContinueWith(TaskResultMessageHandler, context)
                    .ContinueWith(t => { ServerDatabaseBackupInProgress = false; }, context);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Unable to backup databases: " + e.ReasonMessage());
                MessageBox.ShowMessageBox(e.ReasonMessage(), "Error", MessageBoxButton.OK,
                    MessageBoxImage.Error);
                // No continuation was scheduled, so the flag is cleared here.
                ServerDatabaseBackupInProgress = false;
            }
        }

        /// <summary>
        /// A faulted task shows its error; a null or empty message means the user cancelled and is
        /// silent.
        /// </summary>
        private void TaskResultMessageHandler(Task<(string Message, bool Success)> t)
        {
            if (t.IsFaulted)
            {
                var message = t.Exception.GetBaseException().ReasonMessage();
                Trace.WriteLine(message);
                MessageBox.ShowMessageBox(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var result = t.Result;
            if (string.IsNullOrEmpty(result.Message))
            {
                return;
            }

            if (result.Success)
            {
                MessageBox.ShowMessageBox(result.Message, "Success", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.ShowMessageBox(result.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Wraps a name as a bracketed SQL identifier and doubles any closing bracket inside it:
        /// a]b becomes [a]]b], and null becomes [].
        /// </summary>
        private static string QuoteName(string name) => "[" + (name ?? string.Empty).Replace("]", "]]") + "]";

        /// <summary>
        /// Runs on a pool thread and shows the save dialog on the UI thread; returns (null, true) on
        /// cancel so that no message appears.
        /// </summary>
        private (string Message, bool Success) BackupServerDatabasesImpl()
        {
            SqlConnection connection;
            try
            {
                // The connection is opened before the dialog, so an unreachable server is reported
                // without asking for a file.
                connection = new SqlConnection(StepHelper.GetSqlConnectionString(Settings));
                connection.Open();
            }
            catch (Exception e)
            {
                var message = "Unable to open connection to server instance: " + e.ReasonMessage();
                Trace.WriteLine(message);
                return (message, false);
            }

            var saveFileDialog = new SaveFileDialog()
            {
                FileName = Settings.DatabaseName,
                Filter = "Database backup file (*.mdf)|*.mdf",
                AddExtension = true,
                OverwritePrompt = true,
            };

            // The pool thread blocks while the dialog runs on the dispatcher thread; ShowDialog
            // returns a nullable bool, so both false and null count as cancel.
            if (true != m_dispatcher.Invoke(() => saveFileDialog.ShowDialog()))
            {
                connection.Close();
                return (null, true);
            }

            var fileName = saveFileDialog.FileName;

            if (string.IsNullOrEmpty(fileName))
            {
                connection.Close();
                return (null, true);
            }

            // A name typed without an extension gets .mdf, so nightly becomes nightly.mdf.
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                fileName += ".mdf";
            }

            try
            {
                // The database name and the path are passed as parameters rather than spliced into
                // the text; BACKUP writes the file from the server process, so the path is
                // resolved as the server sees it.
                var query = "Backup database @database to disk=@fileName";
                // A timeout of zero lets a long backup run with no client-side limit.
                using (var command = new SqlCommand(query, connection) { CommandTimeout = 0 })
                {
                    command.Parameters.AddWithValue("@database", Settings.DatabaseName ?? string.Empty);
                    command.Parameters.AddWithValue("@fileName", fileName);
                    command.ExecuteNonQuery();
                }

                var message = "Backup of database " + Settings.DatabaseName + " to file " + fileName + " is finished.";
                Trace.WriteLine(message);
                return (message, true);
            }
            catch (Exception e)
            {
                var message = "Unable to backup database " + Settings.DatabaseName + " to file " + fileName + ": " + e.ReasonMessage() + ".";
                Trace.WriteLine(message);
                return (message, false);
            }
            finally
            {
                // Closes the connection after both success and failure.
                connection.Close();
            }
        }

        public ICommand ServerDatabaseRestoreCommand { get; }

        public bool ServerDatabaseRestoreFinished => !ServerDatabaseRestoreInProgress;

        public bool ServerDatabaseRestoreInProgress
        {
            get => m_serverDatabaseRestoreInProgress;
            private set
            {
                if (SetAndRaisePropertyChangedIfNotEqual(ref m_serverDatabaseRestoreInProgress, value,
                    nameof(ServerDatabaseRestoreInProgress), nameof(ServerDatabaseRestoreFinished)))
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public void RestoreServerDatabases()
        {
            // Same busy-flag, context and continuation chain as BackupServerDatabases, with the
            // restore worker.
            ServerDatabaseRestoreInProgress = true;

            try
            {
                var context = TaskScheduler.FromCurrentSynchronizationContext();

                Task.Run(RestoreServerDatabasesImpl)
                    .ContinueWith(TaskResultMessageHandler, context)
                    .ContinueWith(t => { ServerDatabaseRestoreInProgress = false; }, context);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Unable to restore database: " + e.ReasonMessage());
                MessageBox.ShowMessageBox("Unable to restore database: " + e.ReasonMessage(), "Error",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                ServerDatabaseRestoreInProgress = false;
            }
        }

        private (string Message, bool Success) RestoreServerDatabasesImpl()
        {
            SqlConnection connection;
            try
            {
                // Uses StepHelper's master connection string rather than the one backup uses; the
                // restore statement below also switches to master itself.
                connection = new SqlConnection(StepHelper.GetMasterConnectionString(Settings));
                connection.Open();
            }
            catch (Exception e)
            {
                var message = "Unable to open connection to server instance: " + e.ReasonMessage() + ".";
                Trace.WriteLine(message);
                return (message, false);
            }

            // DB_ID skips the ALTER when the database does not exist yet; the name is
            // bracket-quoted text because ALTER DATABASE takes an identifier, not a parameter.
            // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects other sessions so the
            // restore can get exclusive access.
            var query = "IF DB_ID(@database) IS NOT NULL ALTER DATABASE " + QuoteName(Settings.DatabaseName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            try
            {
                using (var command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@database", Settings.DatabaseName ?? string.Empty);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // If the switch to single user fails, the database is unchanged, so the connection
                // is closed and the error returned before any dialog opens.
                var message = "SQL error: " + e.ReasonMessage() + ".";
                Trace.WriteLine(message);
                connection.Close();
                return (message, false);
            }

            var openFileDialog = new OpenFileDialog()
            {
                FileName = Settings.DatabaseName,
                Filter = "Database backup file (*.mdf)|*.mdf",
                AddExtension = true,
            };

            // On cancel, multi-user access is restored if the database exists.
            if (true != m_dispatcher.Invoke(() => openFileDialog.ShowDialog()))
            {
                query = "IF DB_ID(@database) IS NOT NULL ALTER DATABASE " + QuoteName(Settings.DatabaseName) + " SET MULTI_USER";
                using (var command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@database", Settings.DatabaseName ?? string.Empty);
                    command.ExecuteNonQuery();
                }

                connection.Close();
                return (null, true);
            }

            var fileName = openFileDialog.FileName;

            // A missing file is handled like cancel: multi-user access is restored and no message
            // appears.
            if (!File.Exists(fileName))
            {
                query = "IF DB_ID(@database) IS NOT NULL ALTER DATABASE " + QuoteName(Settings.DatabaseName) + " SET MULTI_USER";
                using (var command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@database", Settings.DatabaseName ?? string.Empty);
                    command.ExecuteNonQuery();
                }

                connection.Close();

                return (null, true);
            }

            try
            {
                // FILE = 1 restores the first backup set in the file, and STATS = 10 makes the
                // server report progress every ten percent.
                query = "USE MASTER RESTORE DATABASE @database FROM DISK=@fileName WITH  FILE = 1,  NOUNLOAD,  STATS = 10;";
                // No client timeout, since a restore can run far longer than the default allows.
                using (var command = new SqlCommand(query, connection) { CommandTimeout = 0 })
                {
                    command.Parameters.AddWithValue("@database", Settings.DatabaseName ?? string.Empty);
                    command.Parameters.AddWithValue("@fileName", fileName);
                    command.ExecuteNonQuery();
                }

                var message = "Restore of the database " + Settings.DatabaseName + " from " + fileName + " finished successfully.";
                Trace.WriteLine(message);
                return (message, true);
            }
            catch (Exception e)
            {
                var message = "Unable to restore database " + Settings.DatabaseName + " from file " + fileName + ": " + e.ReasonMessage() + ".";
                Trace.WriteLine(message);
                return (message, false);
            }
            finally
            {
                // Runs after success and after failure as well; a failure here is traced and keeps
                // the result of the restore.
                try
                {
                    query = "IF DB_ID(@database) IS NOT NULL ALTER DATABASE " + QuoteName(Settings.DatabaseName) + " SET MULTI_USER";
                    using (var command = new SqlCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@database", Settings.DatabaseName ?? string.Empty);
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Unable to set database " + Settings.DatabaseName + " to multi user: " + e.ReasonMessage() + ".");
                }

                connection.Close();
            }
        }

        #endregion
    }
}
