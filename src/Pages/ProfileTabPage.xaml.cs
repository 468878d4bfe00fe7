using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class ProfileTabPage : BaseContentPage
{
    public ProfileTabPage()
    {
        // The logged-in layout and the way to log in; the model shows one of them.
        InitializeComponent();
    }
}
