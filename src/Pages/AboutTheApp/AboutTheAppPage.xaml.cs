/*
 * Loads the page's XAML and passes the injected view model to the base page.
 */
namespace IxdaLix.Pages.AboutTheApp;

public partial class AboutTheAppPage : AlrevelBaseContentPage
{
    public AboutTheAppPage(AboutTheAppPageModel viewModel) : base(viewModel)
    {
        InitializeComponent();
    }
}
