using IxdaLix.Pages.Base;

namespace IxdaLix.Pages.Common;

public partial class AirportsPage : BaseContentPage
{
    public AirportsPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Clearing the search also empties the search field.
    /// </summary>
    void ClearSearchText(object sender, EventArgs e) => searchEntry.Text = string.Empty;
}
