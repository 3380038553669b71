/*
 * Lets a DataGrid select rows with plain clicks, using an attached property whose value decides
 * how the mouse is handled. Each change of the property first detaches every handler, then
 * attaches either one handler that toggles the clicked row or a press, move and release trio that
 * applies one selection state to every row the mouse is dragged over. The trio shares two
 * thread-static fields: the grid holding mouse capture during a drag and the state being applied,
 * so each thread can run one drag at a time. Clicks that land inside a command source within a row
 * template are left to that control.
 */
namespace TordaNex.Controls.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Utilities.Localization;

    public static class DataGridExt
    {

        /// <summary>
        /// Grid that holds mouse capture for a range drag; null when no drag is active, and the
        /// move and release handlers do nothing then.
        /// </summary>
        [ThreadStatic]
        static DataGrid s_caputredDataGrid;
        /// <summary>
        /// Selection state chosen when the mouse is pressed and written to every row the drag
        /// passes over.
        /// </summary>
        [ThreadStatic]
        static bool s_capturedSelectedMode;

        /// <summary>
        /// Defaults to Off, so a grid without the property set gets no extra handlers; every change
        /// of the value runs MultipleSelectionModeChanged.
        /// </summary>
        public static readonly DependencyProperty MultipleSelectionModeProperty = DependencyProperty.RegisterAttached("MultipleSelectionMode", typeof(DataGridMultipleSelectionMode), typeof(DataGrid), new PropertyMetadata(DataGridMultipleSelectionMode.Off, new PropertyChangedCallback(MultipleSelectionModeChanged)));

        private static void MultipleSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as DataGrid;
            // Setting the property on any element other than a DataGrid has no effect.
            if (dataGrid == null) return;

            var selectionMode = (DataGridMultipleSelectionMode)e.NewValue;

            // Detaching all handlers first means a switch between Single and Range leaves only the
            // new mode's handlers attached; removing a handler that was never added does nothing.
            dataGrid.InnerDisableMultipleSelectionMode();

            switch (selectionMode)
            {
                case DataGridMultipleSelectionMode.Off:
                    break;
                case DataGridMultipleSelectionMode.Single:
                    dataGrid.InnerEnableMultipleSelectionMode(false);
                    break;
                case DataGridMultipleSelectionMode.Range:
                    dataGrid.InnerEnableMultipleSelectionMode(true);
                    break;
            }
        }

        /// <summary>
        /// Range mode needs press, move and release handlers; Single needs only the press handler,
        /// which toggles the clicked row.
        /// </summary>
        private static void InnerEnableMultipleSelectionMode(this DataGrid grid, bool rangeSelectionEnabled)
        {
            if (rangeSelectionEnabled)
            {
                grid.PreviewMouseLeftButtonDown += OnDataGridPreviewMouseLeftButtonDown;
                grid.PreviewMouseMove += OnDataGridPreviewMouseMove;
                grid.PreviewMouseLeftButtonUp += OnDataGridPreviewMouseLeftButtonUp;
            }
            else
            {
                grid.PreviewMouseLeftButtonDown += OnDataGridPreviewMouseLeftButtonDownNoRange;
            }

        }

        private static void InnerDisableMultipleSelectionMode(this DataGrid grid)
        {
            grid.PreviewMouseLeftButtonDown -= OnDataGridPreviewMouseLeftButtonDown;
            grid.PreviewMouseMove -= OnDataGridPreviewMouseMove;
            grid.PreviewMouseLeftButtonUp -= OnDataGridPreviewMouseLeftButtonUp;
            grid.PreviewMouseLeftButtonDown -= OnDataGridPreviewMouseLeftButtonDownNoRange;

            // Ends a drag in progress on this grid, so capture is not left held by a grid whose
            // release handler has just been removed.
            if (s_caputredDataGrid == grid)
            {
                Mouse.Capture(null, CaptureMode.None);
                s_caputredDataGrid = null;
            }
        }

        public static DataGridMultipleSelectionMode GetMultipleSelectionMode(this DataGrid o)
        {
            return (DataGridMultipleSelectionMode)o.GetValue(MultipleSelectionModeProperty);
        }

        public static void SetMultipleSelectionMode(this DataGrid o, DataGridMultipleSelectionMode value)
        {
            o.SetValue(MultipleSelectionModeProperty, value);
        }

        /// <summary>
        /// Walks up from depObject to the first element whose TemplatedParent is a T and returns
        /// that parent, or null at the root. If the first framework element reached has a templated
        /// parent of exceptionType, the walk stops with null. The recursive calls pass no
        /// exceptionType, so that test applies only to that first element.
        /// </summary>
        private static T FindTemplatedParentByVisualParent<T>(DependencyObject depObject, Type exceptionType = null) where T : class
        {
            if (depObject == null) return default;

            if (depObject is FrameworkElement)
            {
                var frameworkElement = (FrameworkElement)depObject;
                if (exceptionType == null || frameworkElement.TemplatedParent == null || (frameworkElement.TemplatedParent != null && !exceptionType.IsInstanceOfType(frameworkElement.TemplatedParent)))
                {
                    var templateParent = frameworkElement.TemplatedParent as T;
                    if (templateParent != null)
                    {
                        return templateParent;
                    }

                    return FindTemplatedParentByVisualParent<T>(VisualTreeHelper.GetParent(frameworkElement));
                }

                return null;
            }

            // Text elements such as a Run or a Hyperlink are no visuals; their logical parent leads
            // back into the visual tree.
            return FindTemplatedParentByVisualParent<T>(depObject is ContentElement ? LogicalTreeHelper.GetParent(depObject) : VisualTreeHelper.GetParent(depObject));
        }

        /// <summary>
        /// Single mode: a click flips only the clicked row's selection and leaves the other rows as
        /// they are. Marking the event handled keeps handlers that skip handled events from also
        /// acting on the click.
        /// </summary>
        private static void OnDataGridPreviewMouseLeftButtonDownNoRange(object sender, MouseButtonEventArgs e)
        {
            var row = FindTemplatedParentByVisualParent<DataGridRow>((DependencyObject)e.OriginalSource, typeof(ICommandSource));

            if (row != null)
            {
                row.IsSelected = !(bool)row.IsSelected;

                var dataGrid = FindTemplatedParentByVisualParent<DataGrid>(row);

                if (dataGrid != null)
                {
                    if (!dataGrid.IsFocused)
                    {
                        dataGrid.Focus();
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Range mode press: the clicked row's toggled state becomes the state for the whole drag.
        /// Pressing an unselected row selects it and every row dragged over; pressing a selected
        /// row deselects them.
        /// </summary>
        private static void OnDataGridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var row = FindTemplatedParentByVisualParent<DataGridRow>((DependencyObject)e.OriginalSource, typeof(ICommandSource));

            if (row != null)
            {
                s_capturedSelectedMode = !row.IsSelected;
                row.IsSelected = s_capturedSelectedMode;

                var dataGrid = FindTemplatedParentByVisualParent<DataGrid>(row);

                if (dataGrid != null)
                {
                    if(!dataGrid.IsFocused)
                    {
                        dataGrid.Focus();
                    }

                    // SubTree capture keeps routing mouse events to the grid when the pointer
                    // leaves its rows, so the move and release handlers still run. A drag starts
                    // only if capture succeeds.
                    if (Mouse.Capture(dataGrid, CaptureMode.SubTree))
                    {
                        s_caputredDataGrid = dataGrid;
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Rows are set, not toggled, so crossing a row twice leaves it in the drag state.
        /// </summary>
        private static void OnDataGridPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (s_caputredDataGrid == null) return;

            var row = FindTemplatedParentByVisualParent<DataGridRow>((DependencyObject)e.OriginalSource, typeof(ICommandSource));

            if (row != null)
            {
                row.IsSelected = s_capturedSelectedMode;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A release ends the drag and frees capture; a release with no drag in progress is left to
        /// the grid.
        /// </summary>
        private static void OnDataGridPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (s_caputredDataGrid == null) return;

            s_caputredDataGrid = null;
            Mouse.Capture(null, CaptureMode.None);
            e.Handled = true;
        }
    }
}
