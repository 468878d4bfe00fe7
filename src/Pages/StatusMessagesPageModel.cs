/*
 * Shows a list of status messages passed in by navigation and opens a message's link on request.
 * Initialize reads the list, and replacing it also refreshes StatusMessagesCount. The
 * screen-reader command forwards to the plain link command only while a screen reader is active.
 */
using System.Threading.Tasks;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;

namespace IxdaLix.Pages;

public partial class StatusMessagesPageModel : BaseContentPageModel
{
    private readonly IDeviceService _deviceService;

    /// <summary>
    /// The generated StatusMessages property also raises change notification for
    /// StatusMessagesCount, so the count text follows each new list.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StatusMessagesCount))]
    private List<StatusMessage>? _statusMessages;

    #region Constructor

    public StatusMessagesPageModel(IDeviceService deviceService, INavigationService navigationService,
        IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
    }

    #endregion

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var statusMessages = parameters.GetValue<List<StatusMessage>>(NavParamKey.IrrStatusMessages);
        // A missing or null parameter keeps the current list rather than clearing it.
        if (statusMessages is not null)
        {
            StatusMessages = statusMessages;
        }
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
    }

    // ***** VIEW PROPERTIES *****
    public string StatusMessagesCount =>
        Strings.StatusMessage_StatusMessagesCount + StatusMessages?.Count;

    #region Commands

    [RelayCommand]
    private async Task OpenStatusMessageLinkVOAsync(string? statusMessageItem)
    {
        // When no screen reader is active this command does nothing.
        if (_deviceService.IsScreenReaderActive())
        {
            await OpenStatusMessageLinkAsync(statusMessageItem);
        }
    }
    
    [RelayCommand]
    private async Task OpenStatusMessageLinkAsync(string? statusMessageItem)
    {
        // url to post webinar msg links could be null
        if (statusMessageItem is not null && statusMessageItem.NotPresent())
        {
            // Only a non-null link that NotPresent flags reaches this error; a null link skips the
            // check and still goes to OpenUrlAsync.
            ErrorMessage = Strings.Error_FailedToOpenLink;
            return;
        }
        
        await _deviceService.OpenUrlAsync(statusMessageItem);
    }

    #endregion
}
