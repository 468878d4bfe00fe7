using Microsoft.Maui.Controls;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels.ParkingBooking;

namespace IxdaLix.Pages;

/// <summary>
/// Parking Resume Receipt Page
/// </summary>
public partial class ParkingResumeReceiptPage : BaseContentPage
{
    /// <summary>
    /// Bindings of the page layout to its page model, in layout order.
    /// </summary>
    private static readonly BindingBase[] ReceiptBindings =
    {
        new Binding(nameof(ParkingResumeReceiptPageModel.HasExtras)),
        new Binding(nameof(ParkingResumeReceiptPageModel.Extras)),
        new Binding(nameof(ParkingResumeReceiptPageModel.HasPaymentInfo)),
        new Binding(nameof(ParkingResumeReceiptPageModel.HasPaymentInfo)),
        new Binding(nameof(ParkingResumeReceiptPageModel.CardIssuer)),
        new Binding(nameof(ParkingResumeReceiptPageModel.HasPaymentInfo)),
        new Binding(nameof(ParkingResumeReceiptPageModel.MaskedPan)),
        new Binding(nameof(ParkingResumeReceiptPageModel.OldPrice)),
        new Binding(nameof(ParkingResumeReceiptPageModel.NewPrice)),
        new Binding(nameof(ParkingResumeReceiptPageModel.AmountPaid)),
        new Binding(nameof(ParkingResumeReceiptPageModel.Price)),
        new Binding(nameof(ParkingResumeReceiptPageModel.IsReceiptMode)),
        new Binding(nameof(ParkingResumeReceiptPageModel.HasTermsErrorHeight), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.ConsentDesc)),
        new Binding(nameof(ParkingResumeReceiptPageModel.TermsCheckBoxAutomationName), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.UserHasConsentedCommand), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.HasConsented)),
        new Binding(nameof(ParkingResumeReceiptPageModel.MissingTerms)),
        new Binding(nameof(ParkingResumeReceiptPageModel.GoToTermsConditionCommand), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.MissingTerms)),
        new Binding(nameof(ParkingResumeReceiptPageModel.MarketingCheckBoxAutomationName), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.UserHasConsentedToMarketingCommand), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.ConsentToMarketing)),
        new Binding(nameof(ParkingResumeReceiptPageModel.NavigateToNextPageCommand), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.NavigationBtnText), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.CancelParkingPurchaseCommand), BindingMode.OneWay),
        new Binding(nameof(ParkingResumeReceiptPageModel.IsReceiptMode)),
    };
}
