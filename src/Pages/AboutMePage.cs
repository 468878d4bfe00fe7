using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

/// <summary>
/// About me: first and last name and postal code, saved through the model (AboutMePageModel, in
/// AboutMePage.xaml.cs).
/// </summary>
public partial class AboutMePage : BaseContentPage
{
    public AboutMePage()
    {
        InitializeComponent();
    }
}
