using IxdaLix.Constants;

namespace IxdaLix.Controls;

/// <summary>
/// Calendar icon with the chosen day under it ("dd.MM"). The page adds its own tap gesture to
/// open the date picker.
/// </summary>
public class CalendarButton : ContentView
{
    public static readonly BindableProperty CurrentDateProperty =
        BindableProperty.Create(nameof(CurrentDate), typeof(DateTime), typeof(CalendarButton), DateTime.Today,
            propertyChanged: (b, o, n) => ((CalendarButton)b).dateLabel.Text = ((DateTime)n).ToString("dd.MM"));

    readonly Label dateLabel;

    public CalendarButton()
    {
        dateLabel = new Label
        {
            FontFamily = "Alrevel-Medium",
            FontSize = 12,
            TextColor = AlrevelColors.alrevel_black,
            HorizontalOptions = LayoutOptions.Center,
            Text = CurrentDate.ToString("dd.MM")
        };

        BackgroundColor = AlrevelColors.alrevel_white;
        Content = new VerticalStackLayout
        {
            Spacing = 2,
            VerticalOptions = LayoutOptions.Center,
            Children =
            {
                new NoAutomationImage { Source = ImageName.CalendarIconBlack, HeightRequest = 20, WidthRequest = 20 },
                dateLabel
            }
        };
    }

    public DateTime CurrentDate
    {
        get => (DateTime)GetValue(CurrentDateProperty);
        set => SetValue(CurrentDateProperty, value);
    }
}
