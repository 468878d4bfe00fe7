using System.Diagnostics.CodeAnalysis;
using IxdaLix.Models;
using IxdaLix.Pages.Base;
using IxdaLix.Resources;
using IxdaLix.ViewModels;
using Microsoft.Maui.Handlers;

namespace IxdaLix.Pages;

#pragma warning disable MVVMTK0045
public partial class FlightPage : BaseContentPage
{
}
