/*
 * Contract for showing a message, either plainly or as a dialog.
 */
namespace TordaNex.Controls.Common
{
    public interface IShowMessage
    {
        void ShowMessage(string message);
        void ShowDialogMessage(string message);
    }
}
