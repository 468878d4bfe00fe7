/*
 * Renders a list of locations as a three-column schedule, with a name row for each, then its
 * opening hours, then an optional phone row. Columns are 72 for labels, 50 for the opening time
 * and the rest for the closing time. rowIndex points at the next free row, and it moves on each
 * time a row's last child is placed. Value labels are hidden from accessibility and their text is
 * folded into the help text of the bold label in the same row. Tapping a phone row runs
 * PhoneLocationCommand with that location's number, and the command is read at tap time rather
 * than when the rows are built.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;
using System.Collections;
using System.Globalization;
using System.Windows.Input;

namespace IxdaLix.Pages.Views;

public class LocationView : Grid
{
  public LocationView()
	{
    RowSpacing = 2;
    ColumnSpacing = 0;
    ColumnDefinitions.Add(new ColumnDefinition { Width = 72 });
    ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
    ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
  }

  /// <summary>
  /// Registered with AlrevelEntry as declaring type rather than LocationView.
  /// </summary>
  public static BindableProperty PhoneLocationCommandProperty = BindableProperty.Create
   (propertyName: nameof(PhoneLocationCommand),
   returnType: typeof(ICommand),
   declaringType: typeof(AlrevelEntry),
   propertyChanged: null);


  public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create
    (propertyName: nameof(ItemsSource),
    returnType: typeof(IEnumerable<object>),
    declaringType: typeof(LocationView),
    defaultValue: default(IEnumerable<object>),
    propertyChanged: OnItemSourcePropertyChanged);

  public ICommand PhoneLocationCommand
  {
    get => (ICommand)GetValue(PhoneLocationCommandProperty);
    set => SetValue(PhoneLocationCommandProperty, value);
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
    (bindable as LocationView).ItemSourcePropertyChanged(oldValue, newValue);
  }

  private void ItemSourcePropertyChanged(object oldValue, object newValue)
  {
    // Null keeps the current rows; any other value is cleared and rebuilt from scratch.
    if (newValue is null) return;

    Children.Clear();
    RowDefinitions.Clear();

    int rowIndex = 0;


    foreach (var location in newValue as List<ViewModels.Location>)
    {
      // The first location's name row is 30 tall with no margin; later ones get 45 with a 15 top
      // margin to separate them from the previous location.
      RowDefinitions.Add(rowIndex == 0 ?
        new RowDefinition { Height = 30 } :
        new RowDefinition { Height = 45 });

      var labelBold = new LabelBold
      {
        Text = location.Label,
        VerticalOptions = LayoutOptions.Center,
        Margin = rowIndex == 0 ? new Thickness(0) : new Thickness(0, 15, 0, 0),
      };

      // The name spans all three columns.
      this.AddChild(labelBold, 0, rowIndex++, 3);

      // Locations open with flights show one fixed text line in place of their individual opening
      // hours.
      if (location.OpeningHourType.IsOpenWithFlights)
      {
        RowDefinitions.Add(new RowDefinition { Height = 20 });
        var label = new ContentLabel { Text = Strings.OffersPage_Facilities_OpenFlights };

        this.AddChild(label, 0, rowIndex++, ColumnDefinitions.Count);
      }
      else
      {
        foreach (var openingHour in location.OpeningHours)
        {
          RowDefinitions.Add(new RowDefinition { Height = 20 });
          var boldLabel = new LabelBold { Text = openingHour.Label + ":" };
          this.AddChild(boldLabel, 0, rowIndex);

          // A missing time becomes the closed text instead of a clock value.
          string opening = FormatedTime(openingHour.Opening);
          var contentLabelFrom = new ContentLabel { HorizontalOptions = LayoutOptions.Start, Text = $"  {opening}" };
          string closing = FormatedTime(openingHour.Closing);
          var contentLabelTo = new ContentLabel { HorizontalOptions = LayoutOptions.Start, Text = $"- {closing}" };

          // When there is an opening time, from and to sit in columns 1 and 2. Otherwise only the
          // closed text is placed, spanning both columns, and the to label is never added.
          if (openingHour.Opening.HasValue)
          {
            this.AddChild(contentLabelFrom, 1, rowIndex);
            this.AddChild(contentLabelTo, 2, rowIndex++);
          }
          else
            this.AddChild(contentLabelFrom, 1, rowIndex++, 2);

          // Screen readers skip the time labels and read the range once from the bold label's help
          // text, for example "From   09:00 To - 17:00" with the labels' own spaces and dash.
          contentLabelFrom.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
          contentLabelTo.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
          boldLabel.SetValue(AutomationProperties.HelpTextProperty, $"{Strings.General_From} {contentLabelFrom.Text} {Strings.General_To} {contentLabelTo.Text}");
        }
      }

      if (location.PhoneNumber.IsPresent())
      {
        RowDefinitions.Add(new RowDefinition { Height = 25 });
        var label = new LabelBold
        {
          Text = Strings.OffersPage_Phone,
          VerticalOptions = LayoutOptions.End,
          VerticalTextAlignment = TextAlignment.End,
        };
        this.AddChild(label, 0, rowIndex);
        var contentLabel = new ContentLabel
        {
          HorizontalOptions = LayoutOptions.Start,
          Text = $"  {location.PhoneNumber}",
          VerticalOptions = LayoutOptions.End,
          VerticalTextAlignment = TextAlignment.End,
          TextColor = AlrevelColors.AlrevelFiolett
        };

        // The number spans the two value columns and is shown in the accent colour as a tappable
        // link.
        this.AddChild(contentLabel, 1, rowIndex++, 2);

        contentLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, false);
        label.SetValue(AutomationProperties.HelpTextProperty, contentLabel.Text);

        var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        // location is the loop variable of this iteration, so each phone row passes its own
        // number.
        tapGestureRecognizer.Tapped += (s, args) => PhoneLocationCommand.Execute(location.PhoneNumber);

        label.GestureRecognizers.Add(tapGestureRecognizer);
        // The same recognizer is shared so that a tap on either the heading or the number dials.
        contentLabel.GestureRecognizers.Add(tapGestureRecognizer);
      }
    }
  }

  private string FormatedTime(DateTimeOffset? dateTime)
  {
    if (!dateTime.HasValue)
      return Strings.OffersPage_Facilities_Closed;

    // Formats as a 24-hour time in the offset the value already carries, for example 14:05.
    return dateTime.Value.ToString("HH:mm", new CultureInfo("nb-no"));
  }
}
