/*
 * Declares a settable PopupAnchor view for popup pages to implement.
 */
using Microsoft.Maui;

namespace IxdaLix.Popups
{
    interface IBasePopupPage
    {
        public IView PopupAnchor { get; set; }
    }
}
