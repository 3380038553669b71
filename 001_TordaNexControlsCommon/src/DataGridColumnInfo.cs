/*
 * Snapshots a DataGrid column's header, width, sort direction, display index and sort member path,
 * and later pushes them back onto a column. Apply rebuilds the width from its value and unit type,
 * restores sorting on both the column and the grid's sort descriptions, and moves the column only
 * when its position differs.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common
{
    public class DataGridColumnInfo
    {
        public DataGridColumnInfo() { }

        public DataGridColumnInfo(DataGridColumn column)
        {
            this.Header = column.Header;
            this.WidthValue = column.Width.Value;
            this.WidthUnitType = column.Width.UnitType;
            this.SortDirection = column.SortDirection;
            this.DisplayIndex = column.DisplayIndex;
            this.PropertyPath = column.SortMemberPath;
        }

        public void Apply(DataGridColumn column, int gridColumnCount, SortDescriptionCollection sortDescriptions)
        {
            column.Width = new DataGridLength(this.WidthValue, this.WidthUnitType);
            column.SortDirection = this.SortDirection;
            if (this.SortDirection.HasValue)
            {
                // The column's SortMemberPath, saved as PropertyPath, names the sorted property;
                // existing entries in the collection are kept.
                sortDescriptions.Add(new SortDescription(this.PropertyPath, this.SortDirection.Value));
            }
            if (column.DisplayIndex != this.DisplayIndex)
            {
                var maxIndex = gridColumnCount == 0 ? 0 : gridColumnCount - 1;
                // The saved index is clamped to the last valid position, so index 7 on a 5-column
                // grid becomes 4, and a count of 0 gives 0.
                column.DisplayIndex = this.DisplayIndex <= maxIndex ? this.DisplayIndex : maxIndex;
            }
        }

        public object Header { get; set; }
        public string PropertyPath { get; set; }
        public ListSortDirection? SortDirection { get; set; }
        public int DisplayIndex { get; set; }
        public double WidthValue { get; set; }
        public DataGridLengthUnitType WidthUnitType { get; set; }
    }
}
