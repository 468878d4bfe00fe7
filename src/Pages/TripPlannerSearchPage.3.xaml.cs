using IxdaLix.Models.Alrevel;
using IxdaLix.Models.Entur;
using IxdaLix.Resources.Localization;
using IxdaLix.Services.Optimizely;
using IxdaLix.Services.Phone;
using IxdaLix.ViewModels.Entur;
using CommunityToolkit.Mvvm.Input;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using System.Text.Json;
using IxdaLix.Pages.Base;
using IxdaLix.Pages.Vendors;
using IxdaLix.Pages.Website.News;
using IxdaLix.Pages.Website.Airport;
using IxdaLix.Pages.Airport.TripPlanner;
using IxdaLix.Pages.Airport.Accessibility;
using IxdaLix.Services.Authentication;
using IxdaLix.Services.Alrevel.XML;
using IxdaLix.Services.Calendar;
using IxdaLix.Services.Countly;
using IxdaLix.Services.Database.Sqlite;
using IxdaLix.Services.Entur;
using IxdaLix.Services.FlightsService;
using IxdaLix.Services.Localization;
using IxdaLix.Services.Media.Sound;
using IxdaLix.Services.Media.Zoom;
using IxdaLix.Services.Navigation;
using IxdaLix.Services.Network;
using IxdaLix.Services.Sharing;
using Prism.Navigation;
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Maui.Behaviors;
using IxdaLix.Pages.Search;
using IxdaLix.Pages.Info;
using IxdaLix.Pages.About;
using Microsoft.AppCenter.Crashes;
using IxdaLix.Pages.Announcements;
using IxdaLix.Pages.Bulk;
using Microsoft.AppCenter.Analytics;
using IxdaLix.Services.Animation;
using IxdaLix.Services.Timing;
using IxdaLix.Exceptions;
using IxdaLix.Pages.HomePage;
using Microsoft.Maui.Layouts;

namespace IxdaLix.Pages
{
	public partial class TripPlannerSearchPage : BaseContentPage
	{
	}
}
