using System;
using System.Windows;
using Common;

namespace CalsaLia
{
    /// <summary>
    /// Shows only the exception's Message. The close command closes whichever window is passed as
    /// its parameter.
    /// </summary>
    public class CriticalErrorDialogViewModel
    {
        public CriticalErrorDialogViewModel(Exception exception)
        {
            Message = exception.Message;
            CloseCommand = new RelayCommand<Window>(w => w.Close());
        }

        public string Message { get; }

        public RelayCommand<Window> CloseCommand { get; }
    }
}
