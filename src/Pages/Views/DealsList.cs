using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;

namespace IxdaLix.Pages.Views;

/// <summary>
/// Grid listing a facility's deals under an "Offers" heading: per deal a bold title, its
/// description and the price before and now.
/// </summary>
public class DealsList : Grid
{
  public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create
    (propertyName: nameof(ItemsSource),
    returnType: typeof(IEnumerable<object>),
    declaringType: typeof(DealsList),
    defaultValue: default(IEnumerable<object>),
    propertyChanged: OnItemSourcePropertyChanged);

  public DealsList()
  {
    RowSpacing = 4;
    ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
  }

  public IEnumerable<object> ItemsSource
  {
    get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
    set => SetValue(ItemsSourceProperty, value);
  }

  private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
  {
    (bindable as DealsList).ItemSourcePropertyChanged(newValue as List<Deal>);
  }

  private void ItemSourcePropertyChanged(List<Deal> deals)
  {
    Children.Clear();
    RowDefinitions.Clear();
    if (deals.AnyWithNullCheck() is false) return;

    int row = 0;
    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
    this.AddChild(new MediumLabelBold { Text = Strings.OffersPage_Facilities_Offers }, 0, row++);

    foreach (var deal in deals)
    {
      RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      this.AddChild(new LabelBold { Text = deal.Title, Margin = new Thickness(0, 10, 0, 0) }, 0, row++);

      if (deal.Description.IsPresent())
      {
        RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        this.AddChild(new ContentLabel { Text = deal.Description }, 0, row++);
      }

      RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      var prices = new HorizontalStackLayout { Spacing = 12 };
      if (deal.PriceBefore.IsPresent())
        prices.Add(new FadedLabel { Text = $"{Strings.OffersPage_PriceBefore} {deal.PriceBefore}", TextDecorations = TextDecorations.Strikethrough });
      if (deal.PriceNow.IsPresent())
        prices.Add(new LabelBold { Text = $"{Strings.OffersPage_PriceNow} {deal.PriceNow}", TextColor = AlrevelColors.AlrevelFiolett });
      this.AddChild(prices, 0, row++);
    }
  }
}
