using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class AddCreditCardPage : BaseContentPage
{
    public AddCreditCardPage()
    {
        // The payment provider's card terminal in a web view; its events reach the model's
        // commands through the behaviors.
        InitializeComponent();
    }
}
