using Alrevel.CheckIn.iGate.MauiModels.DTO.Parking;
using IxdaLix.Constants;
using IxdaLix.Core.Services;
using IxdaLix.Domain.Comparer;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Pages.Parking.ParkingSelectDatePage;
using IxdaLix.Pages.Parking.ParkingsPage;
using IxdaLix.Pages.Parking.SelectVehicle;
using IxdaLix.Services.AccountServices;
using IxdaLix.Services.AccountServices.Models;
using IxdaLix.Services.CommonService;
using IxdaLix.Services.CommonService.Enum;
using IxdaLix.Services.CommonService.Models;
using IxdaLix.Services.ParkingServices;
using IxdaLix.Services.ParkingServices.Const;
using IxdaLix.Services.ParkingServices.Enums;
using IxdaLix.Services.ParkingServices.Models;
using IxdaLix.Services.ParkingServices.Models.Parking;
using IxdaLix.Services.ProductServices.Models;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using IxdaLix.Declarations;
using Prism.Navigation;
using Microsoft.Maui.Layouts;
using IxdaLix.ViewModels.Parking.ParkingCarPaymentViewModel;
using IxdaLix.ViewModels.Parking.ParkingResumeReceiptModalViewModel;

namespace IxdaLix.Pages
{
    public partial class ParkingResumeReceiptPage : BaseContentPage
    {
    }
}
