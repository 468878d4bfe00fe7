using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class FacilitiesPage : BaseContentPage
{
    public FacilitiesPage()
    {
        InitializeComponent();
    }
}
