/*
 * Sets the back button's text from the route overview page's title when the page is navigated to,
 * and builds a template that shows each flight offer as a button bound to its command, parameter,
 * icon and title.
 */
using Alrevel.Extensions;
using Alrevel.Resources;
using Alrevel.ViewModels.Travel;
using IxdaLix.Models;
using IxdaLix.Pages.Base;
using IxdaLix.Pages.Travel;
using IxdaLix.ViewModels.ListItem;
using Microsoft.Maui.Controls;
using BindableObjectExtensions = Alrevel.Extensions.BindableObjectExtensions;

namespace IxdaLix.Pages
{
    public partial class FlightPage : BaseContentPage
    {
        void OnNavigated(object? sender, EventArgs e)
        {
            var pageType = typeof(RouteOverviewPage);
            UpdateBackButton(Resource.ReturnToX.ToCapital(pageType.GetPageTitle()));
        }

        /// <summary>
        /// The lambda builds a new Button for each item shown, and each binding gives only a
        /// property path, so it resolves against that item's binding context.
        /// </summary>
        static DataTemplate CreateFlightOfferTemplate() => new DataTemplate(() =>
        {
            var offerButton = new Button();
            offerButton.SetBinding(Button.CommandProperty, nameof(FlightOffer.FlightOfferCommand));
            offerButton.SetBinding(Button.CommandParameterProperty, nameof(FlightOffer.FlightOfferCommandParameter));
            offerButton.SetBinding(Button.ImageSourceProperty, nameof(FlightOffer.Icon));
            offerButton.SetBinding(Button.TextProperty, nameof(FlightOffer.Title));
            return offerButton;
        });
    }
}
