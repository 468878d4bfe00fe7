/*
 * Constructs a compiled-XAML page, passing any exception thrown while its layout loads to the
 * crash logger so construction still completes.
 */
using IxdaLix.Pages.Base;
using IxdaLix.Services.Apis;
using IxdaLix.Store;
using IxdaLix.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MauiButton = Microsoft.Maui.Controls.Button;
using System;
using System.Web;
using IxdaLix.Services;

namespace IxdaLix.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ParkingResumeReceiptPage : BaseContentPage
{
    public ParkingResumeReceiptPage()
    {
        // Without this catch, a layout error would leave the constructor and no page instance
        // would be created.
        try
        {
            InitializeComponent();
        }
        catch (Exception e)
        {
            this.CrashLogger(e, "ParkingResumeReceiptPage.InitializeComponent");
        }
    }
}
