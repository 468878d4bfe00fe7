/*
 * Hosts a popup bound to a BasePopupModel and closes it when the model raises RequestClose.
 * Whether the model closes it or a tap outside dismisses it, the model's OnDialogClosed runs and
 * Unloaded listeners are raised. Subclasses can override OnSetPageSize, which runs when Parent
 * changes while a Window exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Prism.Dialogs;
using Prism.Ioc;

namespace IxdaLix.Popups
{
	public partial class BasePopUpPage : Popup, IBasePopupPage
	{
		public event EventHandler Unloaded;
		public IView PopupAnchor {get;set;}

		public BasePopUpPage(BasePopupModel baseModel)
		{

			InitializeComponent();
			BindingContext = baseModel;
			baseModel.RequestClose += OnClose;
            Unloaded += OnPopupUnloaded;
            
        }


        public virtual void OnPopupUnloaded(object sender, EventArgs args)
        {
            // Removes itself on the first raise, so this handler runs at most once per
            // subscription.
            Unloaded -= OnPopupUnloaded;
        }

        

        protected override Task OnDismissedByTappingOutsideOfPopup(CancellationToken token = default)
        {
            ((BasePopupModel)BindingContext)?.OnDialogClosed();
            Unloaded?.Invoke(this, EventArgs.Empty);
            return base.OnDismissedByTappingOutsideOfPopup(token);
        }

        void OnClose(IDialogParameters dialogParameters)
		{
            // Unloaded fires before the model is unsubscribed and notified, and Close then returns
            // the dialog parameters as the popup result.
            Unloaded?.Invoke(this, EventArgs.Empty);
            ((BasePopupModel)BindingContext).RequestClose -= OnClose;
            ((BasePopupModel)BindingContext).OnDialogClosed();
            Close(dialogParameters);
        }       
        
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Parent) && Window != null)
            {
                OnSetPageSize();
            }
        }

        protected virtual void OnSetPageSize()
        {
        }
    }
}
