using System;
using System.Linq;
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Prism.Dialogs;

namespace IxdaLix.Popups
{
    /// <summary>
    /// A base view model for popup dialogs
    /// </summary>
    public partial class BasePopupModel : ObservableObject
    {
        /// <summary>
        /// One source serves all work started through GetCancellationToken and is replaced only
        /// after it has been cancelled.
        /// </summary>
        CancellationTokenSource _networkOrTaskCancellationTokenSource;

        /// <summary>
        /// The view <see cref="Title"/> property value
        /// </summary>
        [ObservableProperty]
        private string _title;

        /// <summary>
        /// The view <see cref="IsBusy"/> property value
        /// </summary>
        [ObservableProperty]
        private bool _isBusy;

        /// <summary>
        /// Raised on the main thread by RaiseRequestCloseEvent. The view listens to it to close
        /// itself.
        /// </summary>
        public event Action<IDialogParameters> RequestClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePopupModel"/> class.
        /// </summary>
        public BasePopupModel()
        {
        }

        /// <summary>
        /// Called by the view to initialize the view model
        /// </summary>
        public virtual void Initialized(IDialogParameters parameters = default)
        {
        }

        public virtual void OnNetworkConnectivityChanged()
        {
        }

        /// <summary>
        /// Called when close button is called
        /// </summary>
        [RelayCommand]
        public virtual void OnClose(IDialogParameters parameters = default) =>
            RaiseRequestCloseEvent(parameters);

        public virtual bool CanCloseDialog() => true;

        public virtual void OnDialogClosed()
        {
        }

        public void RaiseRequestCloseEvent(IDialogParameters parameters = default)
        {
            // Pending work is cancelled before the close request is queued, so tasks see
            // cancellation before the view closes.
            CancelCancellationToken();
            // Handlers close the view, so they run on the main thread. This method returns before
            // they have run.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                RequestClose?.Invoke(parameters);
            });
        }

        /// <summary>
        /// Calles the cancellation token to unsubscribe from tasks
        /// </summary>
        public void CancelCancellationToken()
        {
            _networkOrTaskCancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Gets a cancellation token to unsubscribe from tasks
        /// </summary>
        public CancellationToken GetCancellationToken()
        {
            // A cancelled source cannot be reused, so a new one is made after a close. Tokens
            // handed out earlier stay cancelled.
            if (_networkOrTaskCancellationTokenSource == null || _networkOrTaskCancellationTokenSource.IsCancellationRequested)

            {
                _networkOrTaskCancellationTokenSource = new CancellationTokenSource();
            }

            return _networkOrTaskCancellationTokenSource.Token;
        }
    }
}
