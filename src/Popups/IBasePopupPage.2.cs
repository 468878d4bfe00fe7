/*
 * Lets popup pages expose an anchor view and an Unloaded event.
 */
using Microsoft.Maui;

namespace IxdaLix.Popups
{
    public interface IBasePopupPage
    {
        event EventHandler Unloaded;
        IView PopupAnchor { get; set; }
    }
}
