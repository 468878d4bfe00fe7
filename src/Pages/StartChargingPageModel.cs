using System.Collections.Generic;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Profile;

namespace IxdaLix.Pages;

/// <summary>
/// Need to create an object for binding context in StartChargingPage.xaml.cs
/// </summary>
public class StartChargingPageModel
{
public StartChargingPageModel()
{
}

/// <summary>
/// Carries the chosen card together with the stored cards it was picked from.
/// </summary>
internal class StartChargingChangeCardDTO
    {
        public CreditCardViewModel SelectedCreditCard { get; set; }

        /// <summary>
        /// Stored cards offered for selection; a plain List, so adding or removing items raises no
        /// change notification to bindings.
        /// </summary>
        public List<CreditCard> CreditCards { get; set; }
    }
}
