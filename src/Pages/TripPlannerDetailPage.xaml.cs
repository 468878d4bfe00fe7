using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class TripPlannerDetailPage : BaseContentPage
{
    public TripPlannerDetailPage()
    {
        InitializeComponent();
    }
}
