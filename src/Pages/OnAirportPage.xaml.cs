/*
 * Page code-behind that switches the bricks view between four and two columns as the page resizes.
 */
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OnAirportPage
{
    public OnAirportPage()
    {
        InitializeComponent();
    }

    private void Handle_SizeChanged(object sender, EventArgs e)
    {
        // A square page, with width equal to height, gets two columns.
        bricksView.Columns = this.Width > this.Height
            ? 4
            : 2;
    }
}
