using System.Windows;

namespace Common
{
    /// <summary>
    /// Asks the user through a message box.
    /// </summary>
    public interface IMessageDialogService
    {
        void ShowOkDialog(string message);

        /// <summary>
        /// Yes/No(/Cancel when withCancel) question; the button the user chose.
        /// </summary>
        MessageBoxResult ShowYesNoCancelDialog(string message, bool withCancel);
    }

    public class MessageDialogService : IMessageDialogService
    {
        public void ShowOkDialog(string message)
        {
            MessageBox.Show(message, string.Empty, MessageBoxButton.OK);
        }

        public MessageBoxResult ShowYesNoCancelDialog(string message, bool withCancel)
        {
            return MessageBox.Show(message, string.Empty, withCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo);
        }
    }
}
