namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Factory for message box - allowing to decouple XML dependecy
    /// </summary>
    public class TordaNexMessageBoxFactory : IShowMessage
    {
        /// <summary>
        /// Shows message box with message in nowait mode -> this function returns right away while the message box stays open
        /// </summary>
        public void ShowMessage(string message)
        {
            // Show returns at once and the window stays open; the caller gets no result and keeps
            // no reference to it.
            TordanexMessageBox messageBox = new TordanexMessageBox(message);
            messageBox.Topmost = true;
            messageBox.Show();
        }

        /// <summary>
        /// Shows message box with message -> message box is closed when close button is clicked
        /// </summary>
        public void ShowDialogMessage(string message)
        {
            // ShowDialog blocks until the user closes the box; it is topmost so it is not hidden
            // behind other windows.
            TordanexMessageBox messageBox = new TordanexMessageBox(message);
            messageBox.Topmost = true;
            messageBox.ShowDialog();
        }
    }
}
