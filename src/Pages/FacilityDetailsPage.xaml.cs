/*
 * Page whose constructor only builds the content declared in its paired markup.
 */
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class FacilityDetailsPage : BaseContentPage
{
    public FacilityDetailsPage()
    {
        InitializeComponent();
    }
}
