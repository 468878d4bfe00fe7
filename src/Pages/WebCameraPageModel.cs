using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using Prism.Navigation;

namespace IxdaLix.Pages;

/// <summary>
/// The airport's webcam: the latest image and when it was taken; the airport comes as the
/// WebCameraPageIata query parameter.
/// </summary>
public partial class WebCameraPageModel : BaseContentPageModel
{
    private readonly IInternalService _internalService;

    [ObservableProperty]
    private ImageSource _webcamImage;

    [ObservableProperty]
    private string _lastUpdated;

    public WebCameraPageModel(IInternalService internalService, INavigationService navigationService, IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _internalService = internalService;
    }

    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        IsBusy = true;
        var image = await _internalService.Webcam(parameters.GetValue<string>(NavParamKey.WebCameraPageIata));
        IsBusy = false;

        if (image is null)
        {
            ErrorMessage = Strings.Error_CouldNotFetchWebcam;
            return;
        }

        WebcamImage = ImageSource.FromStream(() => new MemoryStream(image.Bytes));
        LastUpdated = $"{Strings.WebcamPage_WebcamUpdated} {image.LastUpdateStr}";
    }
}
