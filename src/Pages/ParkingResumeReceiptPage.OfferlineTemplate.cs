/*
 * Defines a shared item template that shows each offer line as one grid row, with the bound Name
 * on the left and the NoPrice value right-aligned beside it.
 */
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels.ParkingBooking;
using Microsoft.Maui.Controls;

namespace IxdaLix.Pages;

public partial class ParkingResumeReceiptPage : BaseContentPage
{
    /// <summary>
    /// The lambda runs once per templated item, so each item gets its own labels and grid.
    /// </summary>
    public static DataTemplate OfferlineTemplate { get; } = new DataTemplate(() =>
    {
        var name = new Label();
        name.SetBinding(Label.TextProperty, nameof(OfferlineViewmodel.Name));

        var noPrice = new Label { HorizontalOptions = LayoutOptions.End };
        noPrice.SetBinding(Label.TextProperty, nameof(OfferlineViewmodel.NoPrice));

        // The Auto column is sized to the price label first, and the Star column takes the
        // leftover width.
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        grid.Add(name, 0, 0);
        grid.Add(noPrice, 1, 0);
        return grid;
    });
}
