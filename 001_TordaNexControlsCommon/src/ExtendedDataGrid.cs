/*
 * Extends DataGrid so that the user's column layout is kept in application settings as JSON and
 * restored into the columns. Loading the control, or changing its items source, reads the stored
 * JSON into DataGridColumnInformation. The change callback of that property applies each entry to
 * the column with an equal header and rebuilds the sort descriptions. Reordering, sorting or
 * finishing a column resize rebuilds the property from the columns and writes it back to the
 * settings, while a flag stops the callback from reapplying the grid's own snapshot. Row copying
 * is limited to the current cell.
 */
namespace TordaNex.Controls.Common
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Windows;
    using System;
    using System.Linq;
    using System.Windows.Input;
    using System.Collections;
    using Utilities.Localization;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class ExtendedDataGrid : DataGrid
    {
        /// <summary>
        /// Binds two-way by default, so a bound source receives each snapshot taken from the
        /// columns.
        /// </summary>
        public static readonly DependencyProperty DataGridColumnInfoProperty =
            DependencyProperty.Register(nameof(DataGridColumnInformation), typeof(ObservableCollection<DataGridColumnInfo>), typeof(ExtendedDataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ColumnInfoChangedCallback));

        /// <summary>
        /// Set by any column width change and cleared on the next left-button release, so dragging
        /// a column edge saves the layout once rather than at every intermediate width.
        /// </summary>
        private bool _inWidthChange;
        /// <summary>
        /// True only while UpdateColumnInfo assigns the property, so the change callback skips the
        /// snapshot that was just taken from the columns.
        /// </summary>
        private bool _updatingColumnInfo;

        private void ExtendedDataGrid_CopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
        {
            // Takes the row's cell of the current column before clearing, leaving that single cell
            // as the row's clipboard content; a row without it (or no current cell) copies nothing.
            var column = this.CurrentCell.Column;
            DataGridClipboardCellContent content = e.ClipboardRowContent.FirstOrDefault(c => c.Column == column);
            e.ClipboardRowContent.Clear();
            if (column != null && content.Column == column)
            {
                e.ClipboardRowContent.Add(content);
            }
        }

        private static void ColumnInfoChangedCallback(
            DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var grid = (ExtendedDataGrid)dependencyObject;
            if (grid._updatingColumnInfo) return;
            grid.ColumnInfoChanged();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            try
            {
                // Each assignment is a new collection, so the change callback applies it. A
                // setting that fails to deserialize, or that yields null (which the collection
                // constructor rejects), throws into the empty catch and leaves the current layout
                // in place.
                this.DataGridColumnInformation = new ObservableCollection<DataGridColumnInfo>(JsonConvert.DeserializeObject<List<DataGridColumnInfo>>(Properties.Settings.Default.DataGridColumnInformation));
            }
            catch
            {
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // One handler instance is shared by all columns, so the Unloaded handler can detach
            // exactly what Loaded attached.
            var widthPropertyChangedHandler = new EventHandler((sender, x) => { _inWidthChange = true; });
            var widthPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));
            Loaded += (sender, x) =>
            {
                try
                {
                    this.DataGridColumnInformation = new ObservableCollection<DataGridColumnInfo>(JsonConvert.DeserializeObject<List<DataGridColumnInfo>>(Properties.Settings.Default.DataGridColumnInformation));
                }
                catch
                {
                }

                // Attaching waits until the dispatcher is idle. Width changes made while loading,
                // including applying the restored layout just above, therefore happen before the
                // handler exists and do not set the flag.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var col in this.Columns)
                    {
                        widthPropertyDescriptor.AddValueChanged(col, widthPropertyChangedHandler);
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                // Subscribed on Loaded and removed on Unloaded, which keeps one subscription
                // across repeated load and unload.
                this.CopyingRowClipboardContent += this.ExtendedDataGrid_CopyingRowClipboardContent;
            };
            Unloaded += (sender, x) =>
            {
                foreach (var col in this.Columns)
                {
                    widthPropertyDescriptor.RemoveValueChanged(col, widthPropertyChangedHandler);
                }
                this.CopyingRowClipboardContent -= this.ExtendedDataGrid_CopyingRowClipboardContent;
            };
        }

        public ObservableCollection<DataGridColumnInfo> DataGridColumnInformation
        {
            get => (ObservableCollection<DataGridColumnInfo>)GetValue(DataGridColumnInfoProperty);
            set => SetValue(DataGridColumnInfoProperty, value);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            // The flag means a resize happened since the last release, so the finished resize is
            // saved once here.
            if (_inWidthChange)
            {
                _inWidthChange = false;
                UpdateColumnInfo();
            }
        }

        private void UpdateColumnInfo()
        {
            _updatingColumnInfo = true;
            // Only columns the user can reorder, resize or sort are recorded.
            DataGridColumnInformation =
                new ObservableCollection<DataGridColumnInfo>(Columns
                    .Where(x => x.CanUserReorder || x.CanUserResize || x.CanUserSort)
                    .Select(x => new DataGridColumnInfo(x)));

            // The snapshot is stored as indented JSON and saved at once, so the next load or items
            // source change reads it back.
            var value = JsonConvert.SerializeObject(DataGridColumnInformation.ToList(), Formatting.Indented);

            TordaNex.Controls.Common.Properties.Settings.Default.DataGridColumnInformation = value;
            TordaNex.Controls.Common.Properties.Settings.Default.Save();

            _updatingColumnInfo = false;
        }

        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            base.OnColumnReordered(e);
            // Runs after base, so the snapshot records the new column order.
            UpdateColumnInfo();
        }
        protected override void OnSorting(DataGridSortingEventArgs e)
        {
            base.OnSorting(e);
            // Runs after base has handled the sort, so the snapshot is taken from the columns'
            // sorted state.
            UpdateColumnInfo();
        }

        /// <summary>
        /// Clears the sort descriptions first, so only those added by the Apply calls remain.
        /// Entries are matched to columns by Header equality; an entry with no matching column is
        /// skipped, and columns without an entry are left unchanged.
        /// </summary>
        private void ColumnInfoChanged()
        {
            this.Items.SortDescriptions.Clear();

            foreach (var column in this.DataGridColumnInformation)
            {
                var col = this.Columns.FirstOrDefault(x => column.Header.Equals(x.Header));

                if (col != null)
                {
                    column.Apply(col, this.Columns.Count, this.Items.SortDescriptions);
                }
            }
        }
    }
}
