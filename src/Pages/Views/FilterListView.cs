/*
 * Rebuilds a two-column list of facility filters each time ItemsSource is set, with the name on
 * the left and a check image on the right. Each facility gets a 35-unit row followed by a 1-unit
 * divider row, and the list begins with a divider row as well. A transparent box over each row
 * carries a tap gesture that runs SelectCommand with that facility. SelectCommand is read while
 * the rows are built, so it must be set before ItemsSource; changing it later leaves existing rows
 * on the old command.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Services.Models;
using Microsoft.Maui.Graphics;
using System.Collections;
using System.Windows.Input;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace IxdaLix.Pages.Views;

public class FilterListView : Grid
{
  public static BindableProperty SelectCommandProperty = BindableProperty.Create(propertyName: nameof(SelectCommand),
    returnType: typeof(ICommand),
    declaringType: typeof(FilterListView),
    propertyChanged: null);

  public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(propertyName: nameof(ItemsSource),
    returnType: typeof(IEnumerable<object>),
    declaringType: typeof(FilterListView),
    defaultValue: default(IEnumerable<object>),
    propertyChanged: OnItemSourcePropertyChanged);



	public FilterListView()
	{
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        // The narrow second column holds the 15-wide check image.
        ColumnDefinitions.Add(new ColumnDefinition { Width = 25 });
    }
    public ICommand SelectCommand
    {
        get => (ICommand)GetValue(SelectCommandProperty);
        set => SetValue(SelectCommandProperty, value);
    }
    public IEnumerable<object> ItemsSource
    {
        get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
        set
        {
            SetValue(ItemsSourceProperty, value);
        }
    }

  private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
  {
    (bindable as FilterListView).ItemSourcePropertyChanged(oldValue, newValue);
  }

  private void ItemSourcePropertyChanged(object oldValue, object newValue)
  {
    // A null value keeps the rows already shown instead of clearing them.
    if (newValue is null) return;

    Children.Clear();
    RowDefinitions.Clear();

    var facilities = newValue as List<FacilityFilter>;
    int index = 0;

    // Row 0 is the top divider, so rows alternate between item and divider from here: two
    // facilities give rows 0 to 4, with items at 1 and 3.
    RowDefinitions.Add(new RowDefinition { Height = 1 });
    this.AddChild(new BoxView { HeightRequest = 1, Color = AlrevelColors.alrevel_lyseGra }, 0, 0, 2);

    foreach (var facility in facilities)
    {
      // Reset so that the label lands in column 0 and the pre-incremented index puts the image in
      // column 1.
      index = 0;

      RowDefinitions.Add(new RowDefinition { Height = 35 });

      var label = new ContentLabel
      {
        Text = facility.Name,
        VerticalTextAlignment = TextAlignment.Center,
        VerticalOptions = LayoutOptions.Center
      };
      label.BindingContext = facility;
      label.SetBinding(AutomationProperties.HelpTextProperty, "AutomationPropertiesHelpText");
      // RowDefinitions.Count - 1 is the row just added, which is this facility's item row.
      this.AddChild(label, index, RowDefinitions.Count - 1);

      var image = new NoAutomationImage
      {
        WidthRequest = 15,
        Source = "check.png",
        IsVisible = false
      };
      image.BindingContext = facility;
      // The check is visible only while the facility's Selected value is true, and it follows
      // later changes through the binding.
      image.SetBinding(IsVisibleProperty, "Selected");
      this.AddChild(image, ++index, RowDefinitions.Count - 1);

      var tapGestureRecognizer = new TapGestureRecognizer();
      // The command is copied into the recognizer now, which is why SelectCommand must already be
      // set.
      tapGestureRecognizer.SetValue(TapGestureRecognizer.CommandProperty, SelectCommand);
      tapGestureRecognizer.SetValue(TapGestureRecognizer.CommandParameterProperty, facility);


      // Added after the label and image and spanning both columns, so a tap anywhere in the row
      // reaches this box rather than the controls beneath it.
      var box = new BoxView { BackgroundColor = Colors.Transparent };
      box.GestureRecognizers.Add(tapGestureRecognizer);

      this.AddChild(box, 0, RowDefinitions.Count - 1, 2);

      RowDefinitions.Add(new RowDefinition { Height = 1 });
      // Each item is followed by its own divider row, so the list always ends with a divider.
      this.AddChild(new BoxView { HeightRequest = 1, Color = AlrevelColors.alrevel_lyseGra }, 0, RowDefinitions.Count - 1, 2);
    }
  }
}
