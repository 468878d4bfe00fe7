using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class AssistantPage : BaseContentPage
{
    public AssistantPage()
    {
        InitializeComponent();
    }
}
