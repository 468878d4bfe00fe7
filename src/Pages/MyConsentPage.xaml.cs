using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class MyConsentPage : BaseContentPage
{
    public MyConsentPage()
    {
        InitializeComponent();
    }
}
