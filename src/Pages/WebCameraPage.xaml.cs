using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class WebCameraPage : BaseContentPage
{
    public WebCameraPage()
    {
        InitializeComponent();
    }
}
