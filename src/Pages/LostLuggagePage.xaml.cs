using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class LostLuggagePage : BaseContentPage
{
    public LostLuggagePage()
    {
        InitializeComponent();
    }
}
