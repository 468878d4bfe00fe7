/*
 * Builds a horizontal strip of trip legs from a bound list, drawing each leg as a small grid of
 * mode icon, line name and start time, with arrow icons between legs and a dots icon when the list
 * is cut short. While the views are built, each helper appends spoken fragments to a shared list
 * in creation order, so the order of the calls sets the order of the read-out text. When the
 * source changes, the strip is rebuilt from scratch. The joined fragments become the accessible
 * name of the parent grid, while single icons and empty labels are kept out of the accessibility
 * tree.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Enums;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Views.Entur;

public class TransportServiceLegsView : HorizontalStackLayout
{
    /// <summary>
    /// Every assignment, including null, goes through the change callback, which rebuilds all
    /// children.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<object>),
            typeof(TransportServiceLegsView), null, BindingMode.OneWay, propertyChanged: OnItemSourcePropertyChanged);

    /// <summary>
    /// Holds the spoken fragments for one rebuild; it is recreated at the start of each rebuild and
    /// joined at its end.
    /// </summary>
    private List<string> automationList;

    public IEnumerable<object> ItemsSource
    {
        get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        (bindable as TransportServiceLegsView).ItemSourcePropertyChanged(oldValue, newValue);
    }

    private void ItemSourcePropertyChanged(object oldValue, object newValue)
    {
        // Clearing first keeps legs from an earlier source from staying on screen.
        Children.Clear();
        automationList = new();
        var automationString = string.Empty;
        if (newValue != null)
        {
            // The source is read as a list of leg info objects; other collection types are not
            // handled here.
            var list = newValue as List<EnTurTripBasicLegInfo>;
            // The opening fragment uses the first leg's expected start and end times for the date
            // and the time range, then adds the localized lead-in before the legs.
            if (list.Count > 0 && list[0].ExpectedStartTime != null && list[0].ExpectedEndTime != null)
            {
                automationList.Add($"{DateHelper.HumanizedDate(list[0].ExpectedStartTime)} {list[0].ExpectedStartTime} - {list[0].ExpectedEndTime}, ");
                automationList.Add(DateHelper.GetTimeRangeVoiceOver(list[0].ExpectedStartTime, list[0].ExpectedEndTime) + ". " +
                                   Strings.TripPlanner_Take);
            }

            var isWalkWithLine = false;
            for (var i = 0; i < list.Count; i++)
            {
                // A leading walk leg is skipped when other legs follow it: the index jumps to 1,
                // and the limit rises to 5 so four legs still fit. For example, walk, bus, rail
                // draws only bus and rail.
                if (i == 0 && list[i].Type == Mode.Foot && list.Count > 1)
                {
                    isWalkWithLine = true;
                    i = 1;
                }

                var maxResult = 4;
                if (isWalkWithLine)
                {
                    maxResult = 5;
                }

                AddStepToView(list, i, maxResult);
            }
        }

        // Fragments are joined without separators, so each fragment carries its own trailing space
        // or punctuation.
        automationString = automationList.Aggregate(automationString, (current, t) => current + t);

        // The accessible name goes on the parent, which is expected to be a Grid.
        var grid = Parent as Grid;
        AutomationProperties.SetIsInAccessibleTree(grid, true);
        AutomationProperties.SetName(grid, automationString);
    }

    /// <summary>
    /// Adds leg i and whatever follows it. With a limit of 4 and seven legs, legs 0 to 3 are drawn,
    /// arrows follow legs 0, 1 and 2, a dots icon follows leg 3, and indices 4 to 6 add nothing.
    /// </summary>
    private void AddStepToView(List<EnTurTripBasicLegInfo> list, int i, int maxResult)
    {
        if (i < list.Count)
        {
            if (i < maxResult)
            {
                Children.Add(CreateLegView(list[i]));
            }

            // No arrow is added after the last leg or after the last leg that fits.
            if (i < maxResult - 1 && i != list.Count - 1)
            {
                Children.Add(CreateLegView(new EnTurTripBasicLegInfo { ModeIcon = "arrow_right.png", ShortName = string.Empty, ExpectedStartTime = string.Empty}));
            }

            // This is reached only when legs remain beyond the limit, so the spoken text notes
            // that more steps exist.
            if (i == maxResult - 1 && i != list.Count - 1)
            {
                Children.Add(CreateLegView(new EnTurTripBasicLegInfo { ModeIcon = "dotsprogress.png", ShortName = string.Empty, ExpectedStartTime = string.Empty}));
                automationList.Add(Strings.TripPlanner_CantShowMoreSteps);
            }
        }
    }

    /// <summary>
    /// Lays out three rows in one star column: a 31-unit icon row, a 20-unit name row and a star
    /// row for the time. Arrow and dots placeholders use the same layout with an empty name and
    /// time.
    /// </summary>
    private Grid CreateLegView(EnTurTripBasicLegInfo leg)
    {
        var grid = new Grid();
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        // Image, Text, Time
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(31) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.AddChild(CreateLegImage(leg.ModeIcon, leg.Type), 0, 0);
        grid.AddChild(CreateLegIdLabel(leg.ShortName, leg), 0, 1);
        grid.AddChild(CreateLegStartTimeLabel(leg), 0, 2);
        return grid;
    }

    private NoAutomationImage CreateLegImage(string src, Mode type = Mode.Nan)
    {
        var iconWidth = 35;
        var iconHeight = 35;

        // Arrow and dots icons are shorter than the 35 by 35 default, and the walk icon is
        // narrower.
        switch (src)
        {
            case "arrow_right.png":
                iconHeight = 7;
                break;
            case "dotsprogress.png":
                iconHeight = 15;
                break;
            case "walk.png":
                iconWidth = 28;
                break;
            default:
                break;
        }

        var image = new NoAutomationImage
        {
            Source = src,
            HeightRequest = iconWidth,
            WidthRequest = iconHeight,
            HorizontalOptions = LayoutOptions.Center
        };
        if (src == "dotsprogress.png")
        {
            image.Margin = new Thickness(10, 0, 0, 0);
        }

        // A travel mode other than Nan adds its spoken name, and the image itself is hidden from
        // the accessibility tree because the mode is spoken through the parent's name.
        if (type != Mode.Nan)
        {
            AutomationProperties.SetIsInAccessibleTree(image, false);
            automationList.Add($"{GetAccessubleTravelMode(type)} ");
        }

        return image;
    }

    /// <summary>
    /// Modes without a case, including Nan, map to an empty string; bus and coach share one spoken
    /// name.
    /// </summary>
    private string GetAccessubleTravelMode(Mode icon)
    {
        switch (icon)
        {
            case Mode.Air:
                return Strings.TripPlanner_Airplane;
            case Mode.Bus:
            case Mode.Coach:
                return Strings.TripPlanner_Bus;
            case Mode.Rail:
                return Strings.TripPlanner_Rail;
            case Mode.Metro:
                return Strings.TripPlanner_Subway;
            case Mode.Tram:
                return Strings.TripPlanner_Tram;
            case Mode.Foot:
                return Strings.TripPlanner_Walk;
            default:
                return string.Empty;
        }
    }

    private HorizontalStackLayout CreateLegIdLabel(string shortName, EnTurTripBasicLegInfo leg)
    {
        var layout = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.Center, Spacing = 6 };
        // A "!" badge shows when the leg has situations. If any situation is an incident, the
        // badge is yellow with black text and border; otherwise it is grey with white text.
        if (leg.Situations?.Any() == true)
        {
            layout.Children.Add(new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = DeviceInfo.Platform == DevicePlatform.Android ? 9 : 8,
                Content = new ExtraSmallTitleLabel
                {
                    Text = "!",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 12,
                    TextColor = leg.Situations.Any(l => l.ReportType == ReportType.Incident)
                        ? AlrevelColors.alrevel_black
                        : AlrevelColors.alrevel_white,
                },
                BackgroundColor = leg.Situations.Any(l => l.ReportType == ReportType.Incident)
                    ? AlrevelColors.AlrevelVarselGul
                    : AlrevelColors.alrevel_mellomGra,
                BorderColor = leg.Situations.Any(l => l.ReportType == ReportType.Incident)
                    ? AlrevelColors.alrevel_black
                    : AlrevelColors.alrevel_mellomGra,
                WidthRequest = 16,
                HeightRequest = 16,
            });
        }

        // The name is padded with spaces so the grey background extends past the text; an empty
        // name gets a white background.
        var label = new ExtraSmallTitleLabel
        {
            Text = "   " + shortName + "   ",
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 17,
            BackgroundColor = shortName.IsPresent() ? AlrevelColors.alrevel_lysereGra : Colors.White
        };

        // The spoken fragment uses the unpadded name.
        if (label.Text.IsPresent())
        {
            automationList.Add($"{shortName} ");
        }
        else
        {
            AutomationProperties.SetIsInAccessibleTree(label, false);
        }

        layout.Children.Add(label);
        return layout;
    }

    private Label CreateLegStartTimeLabel(EnTurTripBasicLegInfo leg)
    {
        var label = new SmallTitleLabel
        {
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        // A realtime leg whose start time changed shows the aimed time struck through, with the
        // expected time on the next line.
        if (leg.Realtime && leg.IsStartTimeAltered)
        {
            FormattedString formattedString = new();
            formattedString.Spans.Add(new Span
            {
                Text = leg.AimedStartTime,
                TextDecorations = TextDecorations.Strikethrough
            });
            formattedString.Spans.Add(new Span
            {
                Text = Environment.NewLine + leg.ExpectedStartTime
            });
            label.FormattedText = formattedString;
        }
        else
        {
            label.Text = leg.ExpectedStartTime;
        }

        // Placeholder legs have an empty expected start time, so their label is shrunk to width 1
        // and hidden from accessibility.
        if (leg.ExpectedStartTime.NotPresent())
        {
            label.WidthRequest = 1;
            AutomationProperties.SetIsInAccessibleTree(label, false);
        }
        else
        {
            // The spoken time is the expected start time, which both display forms show.
            automationList.Add($"{Strings.TripPlanner_At} {leg.ExpectedStartTime}. ");
        }

        return label;
    }
}
