using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Navigation;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

/// <summary>
/// Adds a payment card in the payment provider's terminal (AddCardDto.TerminalUrl) shown in a web
/// view. The terminal returns to Variables.PaymentRedirectUrl with a status: Paid has the card
/// registered (PostAddCardStatus) and goes back with the cards; any other status goes back without
/// a card.
/// </summary>
public partial class AddCreditCardPageModel : BaseContentPageModel
{
    private readonly ICreditCardService _creditCardService;
    private string _transactionId;

    [ObservableProperty]
    private string _source;

    [ObservableProperty]
    private bool _webViewIsVisible;

    [ObservableProperty]
    private string _waitingText;

    public AddCreditCardPageModel(
        ICreditCardService creditCardService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _creditCardService = creditCardService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var addCard = parameters.GetValue<AddCardDto>(NavParamKey.AddCardDto);
        _transactionId = addCard?.TransactionId;
        Source = addCard?.TerminalUrl;
        WebViewIsVisible = true;
        WaitingText = Strings.CreditCard_WaitingProvider;
        IsBusy = true;
    }

    [RelayCommand]
    private async Task Navigating(WebNavigatingEventArgs arg)
    {
        IsBusy = true;
        var url = arg?.Url;
        if (url == null || !url.StartsWith(Variables.PaymentRedirectUrl))
        {
            return;
        }

        // The return address is the app's own; it is not loaded.
        arg.Cancel = true;
        WebViewIsVisible = false;
        Source = null;

        if (!url.Contains("status=Paid"))
        {
            await _navigationService.GoBackAsync();
            return;
        }

        WaitingText = Strings.CreditCard_WaitingValidation;
        try
        {
            var cards = await _creditCardService.PostAddCardStatus(_transactionId);
            await _navigationService.GoBackAsync(new NavigationParameters { { NavParamKey.CreditCardPageReturnedCards, cards } });
        }
        catch (Exception)
        {
            IsBusy = false;
            WaitingText = null;
            ErrorMessage = Strings.Error_General;
        }
    }

    [RelayCommand]
    private void Navigated()
    {
        if (WebViewIsVisible)
        {
            IsBusy = false;
        }
    }
}
