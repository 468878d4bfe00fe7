using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using Prism.Dialogs;
using Prism.Ioc;

namespace IxdaLix.Popups;

/// <summary>
/// The latest webcam image of an airport with the time it was taken, or the error text when it
/// can't be fetched.
/// </summary>
public partial class WebcamPopupPageModel : BasePopupModel
{
    private readonly IInternalService _internalService = ContainerLocator.Container.Resolve<IInternalService>();
    private readonly string _iata;

    [ObservableProperty]
    ImageSource _webcamImage;

    [ObservableProperty]
    string _lastUpdated;

    [ObservableProperty]
    string _errorMessage;

    public WebcamPopupPageModel(string iata)
    {
        _iata = iata;
        Title = Strings.WebcamPage_Header;
    }

    public override void Initialized(IDialogParameters parameters = default)
    {
        base.Initialized(parameters);
        LoadWebcam().RunForget();
    }

    private async Task LoadWebcam()
    {
        IsBusy = true;
        var webcam = await _internalService.Webcam(_iata);
        IsBusy = false;
        if (webcam?.Bytes is null)
        {
            ErrorMessage = Strings.Error_CouldNotFetchWebcam;
            return;
        }

        WebcamImage = ImageSource.FromStream(() => new MemoryStream(webcam.Bytes));
        LastUpdated = $"{Strings.WebcamPage_WebcamUpdated} {webcam.LastUpdateStr}";
    }
}
