/*
 * A page model for editing a user's first name, last name and postal code. The profile comes
 * either from navigation parameters in Initialize or from IProfileCore when the page appears with
 * none loaded. SetProperties copies a profile into the editable fields and clears the dirty flag,
 * while each field setter raises it. SaveProfile sends an edited copy built by GetProperties and
 * reloads the returned profile. DiscardUnsavedChanges asks for confirmation only when edits exist,
 * then goes back passing UserProfile.
 */
using System.Diagnostics.CodeAnalysis;
using IxdaLix.Behaviors;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;
using Prism.Services;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

public partial class AboutMePageModel : ProfileBasePageModel
{
    private readonly IPageDialogService _pageDialogService;
    private readonly IProfileCore _profileCore;

    public AboutMePageModel(IPageDialogService pageDialogService, IProfileCore profileCore,
        INavigationService navigationService, IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _pageDialogService = pageDialogService;
        _profileCore = profileCore;
    }

    [ObservableProperty] private UserProfile _userProfile;

    [ObservableProperty] private string _saveFeedbackText;
    [ObservableProperty] private string _saveFeedbackIcon;

    /// <summary>
    /// Dirty flag: the field setters set it true on a real change, and SetProperties sets it false
    /// after loading.
    /// </summary>
    private bool _aboutMeHasChanged;

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        var profile = parameters.GetValue<UserProfile>(NavParamKey.UserProfile);
        // With no profile passed in, UserProfile stays null until PageAppearing loads it.
        if (profile == null)
        {
            return;
        }

        UserProfile = profile;
        SetProperties(profile);
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
        if (UserProfile == null)
        {
            // Not awaited, so PageAppearing returns before the fetch ends. Failures show up
            // through ErrorMessage.
            FetchProfileLogic().RunForget();
        }
    }

    private async Task FetchProfileLogic()
    {
        try
        {
            IsLoading = true;
            // UserProfile stays null if FetchProfile throws, so the next PageAppearing tries the
            // fetch again.
            var profile = UserProfile = await _profileCore.FetchProfile();
            SetProperties(profile);
            ErrorMessage = string.Empty;
        }
        catch (Exception)
        {
            ErrorMessage = Strings.Error_CouldNotFetchProfileData;
        }
        finally
        {
            IsLoading = false;
        }
    }

    public bool AboutMeHasChanged
    {
        get => _aboutMeHasChanged;
        set
        {
            _aboutMeHasChanged = value;
            // Only a true value clears the feedback. The false reset in SetProperties after a save
            // therefore keeps the success or error message visible until the next edit.
            if (value)
            {
                SaveFeedbackText = string.Empty;
                SaveFeedbackIcon = string.Empty;
            }
            OnPropertyChanged();
        }
    }

    private string _firstName = string.Empty;

    public string FirstName
    {
        get => _firstName;
        set
        {
            // The stored value is compared with the trimmed input. For example, with "Ann" stored,
            // typing "Ann " changes nothing and does not set the dirty flag. A changed value is
            // stored untrimmed. Null is ignored, so the old value stays.
            if (value == null || _firstName?.Equals(value?.Trim()) == true)
            {
                return;
            }

            _firstName = value;
            AboutMeHasChanged = true;
            OnPropertyChanged();
        }
    }

    public string AutomationFirstName => $"{Strings.ProfilePage_AutomationFirstName} {FirstName}";

    private string _lastName = string.Empty;

    public string LastName
    {
        get => _lastName;
        set
        {
            if (value == null || _lastName?.Equals(value?.Trim()) == true)
            {
                return;
            }

            _lastName = value;
            AboutMeHasChanged = true;
            OnPropertyChanged();
        }
    }

    public string AutomationLastName => $"{Strings.ProfilePage_AutomationLastName} {LastName}";

    private string _postalCode = string.Empty;

    public string PostalCode
    {
        get => _postalCode;
        set
        {
            // Input longer than 50 characters is not stored. For example, a 51-character paste
            // leaves _postalCode as it was, and the notification makes the view read the old value
            // back.
            if (value?.Length > 50)
            {
                // Allow reverting
                OnPropertyChanged();
                return;
            }

            if (value == null || _postalCode?.Equals(value?.Trim()) == true)
            {
                return;
            }

            _postalCode = value;
            OnPropertyChanged();
            AboutMeHasChanged = true;
        }
    }

    public string AutomationPostalCode => $"{Strings.ProfilePage_AutomationPostalCode} {PostalCode}";


    /// <summary>
    /// The dirty flag is reset last because each setter call above may set it true. A null field in
    /// baseProfile leaves the current value in place.
    /// </summary>
    private void SetProperties(UserProfile baseProfile)
    {
        FirstName = baseProfile.FirstName;
        LastName = baseProfile.LastName;
        PostalCode = baseProfile.PostalCode;
        AboutMeHasChanged = false;
    }

    private UserProfile GetProperties()
    {
        // Starts from the core's copy and overwrites only the three edited fields, so all other
        // profile data comes from that copy.
        var profile = _profileCore.DeepUserProfile();
        profile.FirstName = FirstName;
        profile.LastName = LastName;
        profile.PostalCode = PostalCode;

        return profile;
    }

    [RelayCommand]
    private async Task DiscardUnsavedChanges()
    {
        if (!AboutMeHasChanged)
        {
            await _navigationService.GoBackAsync(new NavigationParameters
                { { NavParamKey.UserProfile, this.UserProfile } });
            return;
        }

        // DisplayAlertAsync returns true when the user picks the OK button, meaning leave without
        // saving.
        var shouldLeave = AboutMeHasChanged && await _pageDialogService.DisplayAlertAsync(
            Strings.ProfilePage_NotSavedDialogTitle,
            Strings.ProfilePage_NotSavedDialogMessage,
            Strings.ProfilePage_NotSavedDialogOk, Strings.ProfilePage_NotSavedDialogCancel);

        if (!shouldLeave)
        {
            return;
        }

        // Reloading the fields from the core's copy clears the dirty flag before leaving.
        // UserProfile itself never held the edits.
        var profile = _profileCore.DeepUserProfile();
        SetProperties(profile);
        await _navigationService.GoBackAsync(new NavigationParameters
            { { NavParamKey.UserProfile, this.UserProfile } });
    }

    [RelayCommand]
    private async Task SaveProfile()
    {
        IsBusy = true;
        try
        {
            SaveFeedbackText = SaveFeedbackIcon = string.Empty;
            // The profile returned by UpdateProfile becomes UserProfile. SetProperties then clears
            // the dirty flag, and the feedback set after it stays visible.
            var profile = UserProfile = await _profileCore.UpdateProfile(GetProperties());
            SetProperties(profile);
            SaveFeedbackIcon = "Bekreftelse.png";
            SaveFeedbackText = Strings.ProfilePage_SaveSuccess;
        }
        catch (Exception)
        {
            SaveFeedbackText = Strings.ProfilePage_SaveError;
            SaveFeedbackIcon = "alert.png";
        }

        // Reached after both a successful save and a caught failure.
        IsBusy = false;
    }
}
