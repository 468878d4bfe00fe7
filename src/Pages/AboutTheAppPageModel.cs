/*
 * Supplies the about-the-app page with a version label, a platform-specific libraries text, and a
 * command that opens the privacy link. Initialize fills both display properties from settings and
 * the current device platform. The command passes the privacy URL string to the device service.
 */
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices;
using Prism.Navigation;

namespace IxdaLix.Pages;

public partial class AboutTheAppPageModel : BaseContentPageModel
{
    readonly IDeviceService _deviceService;

    [ObservableProperty]
    private string appBuildNumber;

    [ObservableProperty]
    private string platformPackages;

    public AboutTheAppPageModel(IDeviceService deviceService, INavigationService navigationService, IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        // For example, version "1.2" and build "34" give "v1.2 (b34)".
        AppBuildNumber = $"v{Settings.VersionString} (b{Settings.BuildString})";
        // Any platform other than Android, not only iOS, gets the iOS libraries text.
        PlatformPackages = Microsoft.Maui.Devices.DeviceInfo.Current.Platform == DevicePlatform.Android
            ? IxdaLix.Resources.Strings.Strings.ProfilePage_AboutTheApp_LibrariesContentDroid
            : IxdaLix.Resources.Strings.Strings.ProfilePage_AboutTheApp_LibrariesContentiOS;
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
    }

    /// <summary>
    /// Generates a bindable async command that wraps this method.
    /// </summary>
    [RelayCommand]
    private async Task OpenPrivacyLink()
    {
		await _deviceService.OpenUrlAsync(IxdaLix.Resources.Strings.Strings.ProfilePage_AboutTheApp_PrivacyLink);
    }
}
