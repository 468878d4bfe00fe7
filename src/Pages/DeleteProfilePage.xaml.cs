using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class DeleteProfilePage : BaseContentPage
{
    public DeleteProfilePage()
    {
        // The sign-in provider's delete-user flow in a web view; its events reach the model's
        // commands through the behaviors.
        InitializeComponent();
    }
}
