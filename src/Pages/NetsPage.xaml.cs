using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

/// <summary>
/// The payment terminal in a web view; its model watches the addresses the terminal goes to for
/// the app's return address.
/// </summary>
public partial class NetsPage : BaseContentPage
{
    public NetsPage()
    {
        InitializeComponent();
    }
}
