/*
 * Builds, in code, the view for one parking row in a list. It is a four-row, four-column grid
 * holding a round icon, the name and transport text, a price column, an arrow, a bottom separator
 * line and a translucent overlay. Every child binds by member name to the row's BindingContext, so
 * the row only fills in when that context has the ParkingViewModel members it names. A tap is sent
 * to a command on the enclosing FindParkingPage's binding context, with the row's own item as the
 * parameter. Each call to LoadDataTemplate creates a fresh set of controls, so rows share no
 * control instances.
 */
#region Packages
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.ViewModels.ParkingBooking;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Runtime.CompilerServices;
using Brush = Microsoft.Maui.Controls.Brush;
using Label = Microsoft.Maui.Controls.Label;
using Thickness = Microsoft.Maui.Thickness;
#endregion

namespace IxdaLix.Pages
{
    public partial class FindParkingPage : global::IxdaLix.Pages.Base.BaseContentPage
    {
        private sealed partial class ParkingItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // Columns are 35 for the icon (the 30-wide frame plus room to spare), star for the
                // text, 75 for prices and 15 for the arrow. Rows are auto for the name, 16 for the
                // transport line, auto, and 13 for the separator. Bottom padding is 0 because the
                // separator row supplies the bottom spacing.
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 5,
                    BackgroundColor = AlrevelColors.alrevel_white,
                    Padding = new Thickness(12, 11, 12, 0),
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(new GridLength(16)),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(new GridLength(13))
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition(new GridLength(35)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(75)),
                        new ColumnDefinition(new GridLength(15))
                    },
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The whole row is one accessible element whose help text comes from
                // AutomationParking, and the arrow is left out of the accessible tree further
                // down.
                AutomationProperties.SetIsInAccessibleTree(grid, true);
                grid.SetBinding(AutomationProperties.HelpTextProperty, nameof(ParkingViewModel.AutomationParking));

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The row's own BindingContext is the list item, not the page's view model. The
                // command is therefore found by walking up to the FindParkingPage ancestor and
                // reading BindingContext.ParkingSelectedCommand there. Outside such a page the
                // binding finds no source and a tap runs nothing.
                tapGestureRecognizer.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ParkingSelectedCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(FindParkingPage))));
                // The "." path passes the row's whole binding context, the item itself, as the
                // command parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                var iconImage = new NoAutomationImage
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                iconImage.SetBinding(Image.SourceProperty, nameof(ParkingViewModel.Icon));

                var iconFrame = new Frame
                {
                    BackgroundColor = AlrevelColors.AlrevelFiolett,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    CornerRadius = 15f,
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Content = iconImage
                };
                // The icon is placed in column 0 and spans all four rows, and its Start alignment
                // keeps it pinned to the top-left.
                Grid.SetRowSpan(iconFrame, 4);
                grid.Children.Add(iconFrame);

                var nameLabel = new SmallTitleLabel
                {
                    VerticalOptions = LayoutOptions.End
                };
                // The name sits in row 0 with End alignment, so it rests on the transport line
                // below it rather than floating when the row grows taller.
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, nameof(ParkingViewModel.Name));
                grid.Children.Add(nameLabel);

                var transportLabel = new SecondaryContentLabel
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(transportLabel, 1);
                Grid.SetColumn(transportLabel, 1);
                transportLabel.SetBinding(Label.TextProperty, nameof(ParkingViewModel.TransportString));
                grid.Children.Add(transportLabel);

                var priceStack = new VerticalStackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // Spanning rows 0 and 1 with Center alignment keeps the prices vertically centered
                // beside the name and transport text.
                Grid.SetColumn(priceStack, 2);
                Grid.SetRowSpan(priceStack, 2);

                var originalPriceLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    TextColor = AlrevelColors.alrevel_black,
                    TextDecorations = TextDecorations.Strikethrough
                };
                // The struck-through original price is shown only while IsPromotionCodeApplied is
                // true. Otherwise the stack holds just the current price.
                originalPriceLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ParkingViewModel.IsPromotionCodeApplied));
                originalPriceLabel.SetBinding(Label.TextProperty, nameof(ParkingViewModel.NOOrgininalPrice));
                priceStack.Children.Add(originalPriceLabel);

                var priceLabel = new ContentLabel
                {
                    VerticalOptions = LayoutOptions.Center
                };
                priceLabel.SetBinding(Label.TextProperty, nameof(ParkingViewModel.NOPrice));
                priceStack.Children.Add(priceLabel);
                grid.Children.Add(priceStack);

                var arrowImage = new NoAutomationImage
                {
                    Source = "arrow_right.png",
                    WidthRequest = 15,
                    HeightRequest = 15,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetColumn(arrowImage, 3);
                Grid.SetRowSpan(arrowImage, 2);
                AutomationProperties.SetIsInAccessibleTree(arrowImage, false);
                grid.Children.Add(arrowImage);

                // The -12 left and right margins cancel the grid's 12 padding, so the line runs
                // edge to edge. With an 11 top margin inside the 13-tall row, the visible line is
                // about 2 units high.
                var separator = new BoxView
                {
                    Margin = new Thickness(-12, 11, -12, 0),
                    BackgroundColor = AlrevelColors.alrevel_lyseGra
                };
                Grid.SetRow(separator, 3);
                Grid.SetColumnSpan(separator, 4);
                grid.Children.Add(separator);

                // Added last, so it draws above every other child. The overlay covers all cells
                // and dims the row with 65% white while IsSoldOut is true.
                var soldOutOverlay = new BoxView
                {
                    Color = Colors.White,
                    Opacity = 0.65
                };
                Grid.SetRowSpan(soldOutOverlay, 4);
                Grid.SetColumnSpan(soldOutOverlay, 4);
                soldOutOverlay.SetBinding(VisualElement.IsVisibleProperty, nameof(ParkingViewModel.IsSoldOut));
                grid.Children.Add(soldOutOverlay);

                return grid;
            }
        }
    }
}
