/*
 * Builds the page's XAML-defined UI and resets list selection after each tap.
 */
using IxdaLix.ViewModels.Profile;

using Prism.Navigation;

namespace IxdaLix.Pages;

public partial class CreditCardPage
{
    public CreditCardPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Clearing SelectedItem drops the row highlight; sender must be a ListView.
    /// </summary>
    private void OnCreditCardTapped(object sender, ItemTappedEventArgs e)
    {
        ((ListView)sender).SelectedItem = null;
    }
}
