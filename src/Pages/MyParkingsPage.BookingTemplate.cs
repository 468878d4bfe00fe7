/*
 * Builds the item template for a list of parking bookings, where each item's binding context is a
 * BookingViewModel. The template stacks the booking's details, price, card and extras lists, then
 * adds change, change-info and cancel buttons. The booking's own flags decide which buttons and
 * notices are visible. The buttons' commands are read from the enclosing MyParkingsPage's binding
 * context, and each button passes its booking as the command parameter, so one page-level command
 * serves every item.
 */
using IxdaLix.ViewModels.ParkingBooking;
using Microsoft.Maui.Controls;
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages
{
    public partial class MyParkingsPage : BaseContentPage
    {
        /// <summary>
        /// Returns a factory rather than a view, so the lambda runs once for each rendered item and
        /// every booking gets its own fresh set of controls.
        /// </summary>
        private static DataTemplate CreateBookingTemplate()
        {
            return new DataTemplate(() =>
            {
                // Children are bound by property name only, so their source is the item's
                // BindingContext; nameof keeps these names in step with BookingViewModel at
                // compile time.
                var layout = new VerticalStackLayout();

                var reference = new Label();
                reference.SetBinding(Label.TextProperty, nameof(BookingViewModel.Reference));
                layout.Children.Add(reference);

                var fullName = new Label();
                fullName.SetBinding(Label.TextProperty, nameof(BookingViewModel.FullName));
                layout.Children.Add(fullName);

                var email = new Label();
                email.SetBinding(Label.TextProperty, nameof(BookingViewModel.Email));
                layout.Children.Add(email);

                var mobilePhone = new Label();
                mobilePhone.SetBinding(Label.TextProperty, nameof(BookingViewModel.MobilePhone));
                layout.Children.Add(mobilePhone);

                var vehicle = new Label();
                vehicle.SetBinding(Label.TextProperty, nameof(BookingViewModel.VehicleRegistrationNumber));
                layout.Children.Add(vehicle);

                var from = new Label();
                from.SetBinding(Label.TextProperty, nameof(BookingViewModel.FormattedFrom));
                layout.Children.Add(from);

                var to = new Label();
                to.SetBinding(Label.TextProperty, nameof(BookingViewModel.FormattedTo));
                layout.Children.Add(to);

                // Each extras list renders its lines with the receipt page's offer-line template
                // and shares the same Extras collection as the other extras lists below.
                var extras = new CollectionView { ItemTemplate = ParkingResumeReceiptPage.OfferlineTemplate };
                extras.SetBinding(ItemsView.ItemsSourceProperty, nameof(BookingViewModel.Extras));
                layout.Children.Add(extras);

                var productName = new Label();
                productName.SetBinding(Label.TextProperty, nameof(BookingViewModel.ProductName));
                layout.Children.Add(productName);

                var extrasDetails = new CollectionView { ItemTemplate = ParkingResumeReceiptPage.OfferlineTemplate };
                extrasDetails.SetBinding(ItemsView.ItemsSourceProperty, nameof(BookingViewModel.Extras));
                layout.Children.Add(extrasDetails);

                var productNameDetails = new Label();
                productNameDetails.SetBinding(Label.TextProperty, nameof(BookingViewModel.ProductName));
                layout.Children.Add(productNameDetails);

                var price = new Label();
                price.SetBinding(Label.TextProperty, nameof(BookingViewModel.PriceFormatted));
                layout.Children.Add(price);

                var extrasSummary = new CollectionView { ItemTemplate = ParkingResumeReceiptPage.OfferlineTemplate };
                extrasSummary.SetBinding(ItemsView.ItemsSourceProperty, nameof(BookingViewModel.Extras));
                layout.Children.Add(extrasSummary);

                var extrasLines = new CollectionView { ItemTemplate = ParkingResumeReceiptPage.OfferlineTemplate };
                extrasLines.SetBinding(ItemsView.ItemsSourceProperty, nameof(BookingViewModel.Extras));
                layout.Children.Add(extrasLines);

                var maskedPan = new Label();
                maskedPan.SetBinding(Label.TextProperty, nameof(BookingViewModel.MaskedPan));
                layout.Children.Add(maskedPan);

                var priceSummary = new Label();
                priceSummary.SetBinding(Label.TextProperty, nameof(BookingViewModel.PriceFormatted));
                layout.Children.Add(priceSummary);

                // Shown only while CanCancelBooking is true, and its text comes from
                // CanCancelMessage, so the notice and the cancel button appear and disappear
                // together.
                var cancelInfo = new Label();
                cancelInfo.SetBinding(VisualElement.IsVisibleProperty, nameof(BookingViewModel.CanCancelBooking));
                cancelInfo.SetBinding(Label.TextProperty, nameof(BookingViewModel.CanCancelMessage));
                layout.Children.Add(cancelInfo);

                // The button text is translated when the item's controls are created rather than
                // bound, so it is set once per item.
                var changeButton = new Button { Text = Translate("MyParkingPage.Change") };
                // The booking view model has no such command, so the command is resolved on the
                // page's BindingContext through PageCommand instead of on the item.
                changeButton.SetBinding(Button.CommandProperty, PageCommand("ChangeBookingCommand"));
                // "." binds the parameter to the whole item context, handing the page command the
                // BookingViewModel whose button was pressed.
                changeButton.SetBinding(Button.CommandParameterProperty, ".");
                changeButton.SetBinding(VisualElement.IsVisibleProperty, nameof(BookingViewModel.CanChangeBooking));
                layout.Children.Add(changeButton);

                // Uses the same CanChangeBooking flag as the change button, so both buttons are
                // shown or hidden together.
                var extendButton = new Button { Text = Translate("MyParkingPage.ChangeInfo") };
                extendButton.SetBinding(Button.CommandProperty, PageCommand("ChangeInfoCommand"));
                extendButton.SetBinding(Button.CommandParameterProperty, ".");
                extendButton.SetBinding(VisualElement.IsVisibleProperty, nameof(BookingViewModel.CanChangeBooking));
                layout.Children.Add(extendButton);

                var cancelButton = new Button { Text = Translate("MyParkingPage.CancelBooking") };
                // Visible only when CanCancelBooking is true, matching the cancel notice above.
                cancelButton.SetBinding(Button.CommandProperty, PageCommand("CancelBookingCommand"));
                cancelButton.SetBinding(Button.CommandParameterProperty, ".");
                cancelButton.SetBinding(VisualElement.IsVisibleProperty, nameof(BookingViewModel.CanCancelBooking));
                layout.Children.Add(cancelButton);

                // Fixed translated notice that is visible only when IsCanceled is true.
                var canceled = new Label { Text = Translate("MyParkingPage.ParkingCanceled") };
                canceled.SetBinding(VisualElement.IsVisibleProperty, nameof(BookingViewModel.IsCanceled));
                layout.Children.Add(canceled);

                // The stack is the template's root view, and its binding context is the booking
                // that each child binding above reads from.
                return layout;
            });
        }

        /// <summary>
        /// A booking's buttons run the page model's commands, found through the page.
        /// </summary>
        private static Binding PageCommand(string command) =>
            new("BindingContext." + command, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MyParkingsPage)));
    }
}
