using IxdaLix.Constants;
using IxdaLix.Models;
using IxdaLix.Pages.Base;
using IxdaLix.Pages.Common;
using IxdaLix.Services.Navigation;
using IxdaLix.ViewModels;
using CommunityToolkit.Maui.Extensions;

namespace IxdaLix.Pages;

public partial class FlightPage : BaseContentPage
{
}
