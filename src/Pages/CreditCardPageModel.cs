using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Profile;
using Prism.Navigation;
using Prism.Services;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

/// <summary>
/// The user's saved payment cards: list, refresh, remove and add (through the card terminal on
/// AddCreditCardPage). Opened with a CreditCardPageDTO whose SelectCard is true, it picks a card for
/// the caller instead and offers no removal.
/// </summary>
public partial class CreditCardPageModel : BaseContentPageModel
{
    /// <summary>What a caller that wants a card picked passes in.</summary>
    public class CreditCardPageDTO
    {
        public List<CreditCard> CreditCards { get; set; }

        public bool SelectCard { get; set; }
    }

    /// <summary>The picked card and the cards as they are now, going back to that caller.</summary>
    public class ChangedCreditCardDTO
    {
        public CreditCardViewModel SelectedCreditCard { get; set; }

        public List<CreditCard> CreditCards { get; set; }
    }

    private readonly ICreditCardService _creditCardService;
    private readonly IPageDialogService _pageDialogService;
    private List<CreditCard> _creditCards = new();

    [ObservableProperty]
    private string _description;

    [ObservableProperty]
    private string _cardsCount;

    [ObservableProperty]
    private ObservableCollection<CreditCardViewModel> _cards = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LineRow))]
    [NotifyPropertyChangedFor(nameof(ManageCardRow))]
    private bool _selectCardModus;

    /// <summary>The divider and the remove link under each card; not in select mode.</summary>
    public GridLength LineRow => SelectCardModus ? new GridLength(0) : new GridLength(15);

    public GridLength ManageCardRow => SelectCardModus ? new GridLength(0) : GridLength.Auto;

    public CreditCardPageModel(
        ICreditCardService creditCardService,
        IPageDialogService pageDialogService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _creditCardService = creditCardService;
        _pageDialogService = pageDialogService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var dto = parameters.GetValue<CreditCardPageDTO>(NavParamKey.CreditCardPageDTO);
        if (dto != null)
        {
            SelectCardModus = dto.SelectCard;
            if (dto.CreditCards != null)
            {
                ShowCards(dto.CreditCards);
                return;
            }
        }

        LoadCards().RunForget();
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Back from AddCreditCardPage with the cards after a card was added.
        var returnedCards = parameters.GetValue<List<CreditCard>>(NavParamKey.CreditCardPageReturnedCards);
        if (returnedCards != null)
        {
            ShowCards(returnedCards);
        }
    }

    private async Task LoadCards()
    {
        try
        {
            ShowCards(await _creditCardService.GetCards() ?? new List<CreditCard>());
            ErrorMessage = string.Empty;
        }
        catch (Exception)
        {
            ErrorMessage = Strings.Error_CouldNotFetchData;
        }
    }

    private void ShowCards(List<CreditCard> creditCards)
    {
        _creditCards = creditCards;
        Cards = new ObservableCollection<CreditCardViewModel>(creditCards.Select(card => new CreditCardViewModel(card)));
        CardsCount = $"{Strings.CreditCard_CreditCardListCount}{Cards.Count}";
        Description = Cards.Any() ? Strings.CreditCard_PaymentCardDescription : Strings.CreditCard_AddPaymentCardDescription;
    }

    [RelayCommand]
    private async Task RefreshCreditCards()
    {
        IsRefreshing = true;
        await LoadCards();
        IsRefreshing = false;
    }

    [RelayCommand]
    private async Task SelectCreditCard(CreditCardViewModel creditCard)
    {
        if (!SelectCardModus)
        {
            return;
        }

        await _navigationService.GoBackAsync(new NavigationParameters
        {
            {
                NavParamKey.ChangedCreditCardDTO, new ChangedCreditCardDTO
                {
                    SelectedCreditCard = creditCard,
                    CreditCards = _creditCards
                }
            }
        });
    }

    [RelayCommand]
    private async Task RemoveCreditCard(CreditCardViewModel creditCard)
    {
        var remove = await _pageDialogService.DisplayAlertAsync(
            Strings.CreditCard_RemovePaymentCard,
            Strings.CreditCard_RemovePaymentCardDesc,
            Strings.CreditCard_RemovePaymentCardShort,
            Strings.Dialogs_Cancel);
        if (!remove)
        {
            return;
        }

        creditCard.IsDeletingCard = true;
        try
        {
            if (await _creditCardService.DeleteCard(creditCard.Id))
            {
                ShowCards(_creditCards.Where(card => card.Id != creditCard.Id).ToList());
                ErrorMessage = string.Empty;
                return;
            }

            ErrorMessage = Strings.Error_General;
        }
        catch (Exception)
        {
            ErrorMessage = Strings.Error_General;
        }
        finally
        {
            creditCard.IsDeletingCard = false;
        }
    }

    [RelayCommand]
    private async Task AddPaymentCard()
    {
        AddCardDto addCard = null;
        try
        {
            addCard = await _creditCardService.AddCard();
        }
        catch (Exception)
        {
        }

        if (addCard == null || addCard.TerminalUrl.NotPresent())
        {
            ErrorMessage = Strings.CreditCard_ErrorMessageCardUrl;
            return;
        }

        ErrorMessage = string.Empty;
        await NavigateToAsync(PageName.AddCreditCardPage, new NavigationParameters { { NavParamKey.AddCardDto, addCard } });
    }

    [RelayCommand]
    private async Task NavigateBack() => await _navigationService.GoBackAsync();
}
