using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class FacilityFilterPage : BaseContentPage
{
    public FacilityFilterPage()
    {
        InitializeComponent();
    }
}
