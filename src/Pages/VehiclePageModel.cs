/*
 * Lets the user view, add and remove the vehicle registration plates stored on a user profile as
 * one comma-separated string. The profile comes from navigation parameters in Initialize; if none
 * was passed, it is fetched when the page appears. SetUpVehicles splits that string into the bound
 * Vehicles list. Adding or removing a plate edits a copy of the list, saves it through
 * UpdateVehicles, and replaces Vehicles only when the save succeeds. Going back hands the
 * in-memory profile to the previous page as a navigation parameter.
 */
using System.Collections.ObjectModel;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.Services.Web;
using IxdaLix.ViewModels.Profile;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;

namespace IxdaLix.Pages;

public partial class VehiclePageModel : ProfileBasePageModel
{
    private readonly IProfileWebService _profileWebService;
    private readonly IProfileCore _profileCore;
    /// <summary>
    /// Holds the state the methods share: it stays null until Initialize or SetupProfile assigns
    /// it, and UpdateVehicles changes its plates in place.
    /// </summary>
    UserProfile? userProfile;

    [ObservableProperty]
    bool _isBusySaving;

    [ObservableProperty]
    string _saveFeedbackText;

    [ObservableProperty]
    string _saveFeedbackIcon;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNewRegNr))]
    [NotifyPropertyChangedFor(nameof(VehicleAutomationName))]
    private string _newRegNr;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(VehiclesCount))]
    private ObservableCollection<VehicleViewModel> _vehicles = new ObservableCollection<VehicleViewModel>();
    
    public VehiclePageModel(
        IProfileCore profileCore,
        IProfileWebService profileWebService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _profileCore = profileCore;
        _profileWebService = profileWebService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        // This local shadows the field, and the field is set only when a profile was passed, so a
        // null value leaves PageAppearing to fetch one.
        UserProfile? userProfile = parameters.GetValue<UserProfile>(NavParamKey.UserProfile);
        if (userProfile != null)
        {
            this.userProfile = userProfile;
            SetUpVehicles();
        }
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);

        if (userProfile == null)
        {
            // Runs without being awaited, so the page shows while loading; SetupProfile sets
            // IsLoading and ErrorMessage itself.
            _ = SetupProfile().RunForget(triggerException: false);
        }
    }

    /// <summary>
    /// The count is appended straight to the resource text, so three plates give that label
    /// followed by 3.
    /// </summary>
    public string VehiclesCount => $"{Strings.Vehicle_RegistrationPlateListCount}{Vehicles?.Count}";

    public bool HasNewRegNr => 
        !string.IsNullOrWhiteSpace(NewRegNr);

    public string VehicleAutomationName =>
        Strings.Vehicle_AddRegistrationNumber + " " + NewRegNr;

    [RelayCommand]
    private async Task NavigateBack() =>
        await _navigationService.GoBackAsync(new NavigationParameters {
            { NavParamKey.UserProfile, userProfile }
        });

    private async Task SetupProfile()
    {
        try
        {
            IsLoading = true;
            userProfile = await _profileCore.FetchProfile();
            SetUpVehicles();
            ErrorMessage = string.Empty;
        }
        catch (Exception e)
        {
            ErrorMessage = Strings.Error_CouldNotFetchProfileData;
        }
        finally
        {
            IsLoading = false;
        }
    }

    private void SetUpVehicles()
    {
        ObservableCollection<VehicleViewModel> vehicles = new ObservableCollection<VehicleViewModel>();

        if (!string.IsNullOrEmpty(userProfile?.VehicleRegistrationPlates))
        {
            // Splits on commas with no trimming, so "ABC123,XYZ789" yields two items that keep any
            // surrounding spaces.
            var plates = userProfile.VehicleRegistrationPlates.Split(',').ToList();
            foreach (var plate in plates)
            {
                vehicles.Add(new VehicleViewModel(plate));
            }
        }

        Vehicles = vehicles;
    }

    [RelayCommand]
    private async Task AddVehicle()
    {
        if (string.IsNullOrWhiteSpace(NewRegNr))
        {
            return;
        }

        IsBusySaving = true;
        // Works on a copy so the displayed list stays unchanged if the save fails.
        List<VehicleViewModel> tempVehicles = Vehicles.ToList();
        // The plate is trimmed, but it is not checked against plates already in the list.
        tempVehicles.Add(new VehicleViewModel(NewRegNr.Trim()));
        bool result = await UpdateVehicles(tempVehicles);
        if (!result)
        {
            IsBusySaving = false;
            ErrorMessage = Strings.ProfilePage_SaveError;
            return;
        }

        NewRegNr = string.Empty;
        // Assigning a new collection raises change notifications for Vehicles and VehiclesCount.
        Vehicles = new ObservableCollection<VehicleViewModel>(tempVehicles);
        IsBusySaving = false;
    }

    [RelayCommand]
    private async Task RemoveVehicle(string regNr)
    {
        if (string.IsNullOrWhiteSpace(regNr))
        {
            return;
        }

        List<VehicleViewModel> tempVehicles = Vehicles.ToList();
        // Matches the plate exactly and case-sensitively, and only the first match is removed.
        VehicleViewModel vehicleToRemove = tempVehicles.FirstOrDefault(v => v.VehicleNumber.Equals(regNr));
        // The flag is set on the shared item so the row can show its removing state, and it is
        // cleared on both success and failure.
        vehicleToRemove.VehicleRemoving = true;
        tempVehicles.Remove(vehicleToRemove);
        bool result = await UpdateVehicles(tempVehicles);
        if (!result)
        {
            vehicleToRemove.VehicleRemoving = false;
            ErrorMessage = Strings.ProfilePage_SaveError;
            return;
        }

        Vehicles = new ObservableCollection<VehicleViewModel>(tempVehicles);
        vehicleToRemove.VehicleRemoving = false;
    }

    private async Task<bool> UpdateVehicles(List<VehicleViewModel> vehicles)
    {
        SaveFeedbackText = SaveFeedbackIcon = string.Empty;
        string value = string.Empty;
        for (int i = 0; i < vehicles.Count; i++)
        {
            // Joins the plates back together, so ABC123 and XYZ789 become "ABC123,XYZ789"; an
            // empty list saves an empty string.
            value += i == 0 ? vehicles[i].VehicleNumber : ("," + vehicles[i].VehicleNumber);
        }

        // Kept so the profile can be restored if the web call throws.
        string? previousPlates = userProfile?.VehicleRegistrationPlates;
        try
        {
            // The profile is updated before the call because the value sent is read back from it
            // through ToApiProfile.
            userProfile.VehicleRegistrationPlates = value;
            await _profileWebService.UpdateVehicle(userProfile.ToApiProfile().VehicleRegistrationPlates);
        }
        catch (Exception e)
        {
            if (userProfile != null)
            {
                userProfile.VehicleRegistrationPlates = previousPlates;
            }

            // Failure is shown through the feedback text and icon; the callers also set
            // ErrorMessage.
            SaveFeedbackText = IxdaLix.Resources.Strings.Strings.ProfilePage_SaveError;
            SaveFeedbackIcon = "alert.png";
            return false;
        }

        return true;
    }

    partial void OnNewRegNrChanged(string? oldValue, string newValue)
    {
        // Setting the upper-cased value below runs this handler again, for example with old "abc"
        // and new "ABC". The case-insensitive match then returns early, which ends the recursion.
        if (oldValue?.Equals(newValue, StringComparison.OrdinalIgnoreCase) == true)
        {
            return;
        }

        NewRegNr = newValue.ToUpper();
    }
}
