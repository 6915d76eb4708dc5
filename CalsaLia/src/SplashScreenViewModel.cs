using Common;

namespace CalsaLia
{
    /// <summary>The start's progress on the splash screen: the current step, and whether the vendor server is out of reach.</summary>
    public class SplashScreenViewModel : ObservableObject, ILoadStatusObserver
    {
        private string _status = "Loading...";
        private bool _isConnectionLost;

        public string Status
        {
            get { return _status; }
            private set { _status = value; RaisePropertyChanged(); }
        }

        public bool IsConnectionLost
        {
            get { return _isConnectionLost; }
            private set { _isConnectionLost = value; RaisePropertyChanged(); }
        }

        public void OnStatusChanged(string status)
        {
            Status = status;
        }

        public void OnConnectionLost()
        {
            IsConnectionLost = true;
        }

        public void OnReconnected()
        {
            IsConnectionLost = false;
        }
    }
}
