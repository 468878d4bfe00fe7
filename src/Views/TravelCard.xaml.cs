/*
 * A grid-based card that exposes two bindable layout values and, each time its binding context
 * becomes a flight view model, builds one comma-separated screen-reader label from that model's
 * fields.
 */
using IxdaLix.ViewModels;

namespace IxdaLix.Views;

public partial class TravelCard : Grid
{
    /// <summary>
    /// Defaults to a uniform 15-unit margin, bound one-way.
    /// </summary>
    public static readonly BindableProperty CardMarginProperty = BindableProperty.Create(nameof(CardMargin), typeof(Thickness), typeof(TravelCard), new Thickness(15), BindingMode.OneWay);
    public static readonly BindableProperty ReadMoreColumnProperty = BindableProperty.Create(nameof(ReadMoreColumn), typeof(double), typeof(TravelCard), 15d, BindingMode.OneWay);

    public TravelCard()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Only this view model type sets the label; any other context keeps whatever name was set
        // before.
        if (BindingContext is FlightTravelCardViewModel flightTravelCardViewModel)
        {
            // IsTravel picks the departures heading, otherwise the arrivals heading.
            var timeDescription = flightTravelCardViewModel.IsTravel ? IxdaLix.Resources.Strings.Strings.SearchPage_DeparturesFrom : IxdaLix.Resources.Strings.Strings.SearchPage_ArrivalsTo;
            // Each segment ends with a comma so later appends join cleanly.
            string accessabilityDescription = $"{timeDescription},{flightTravelCardViewModel.Status.FormattedDepartureAirport}{flightTravelCardViewModel.Status.ArrivalAirport},{flightTravelCardViewModel.FlightName},{flightTravelCardViewModel.SecondFlightName},{flightTravelCardViewModel.Date},{flightTravelCardViewModel.Time},{flightTravelCardViewModel.DepartureArrivalStatus},";

            // The status date is read only when a new time applies.
            if (flightTravelCardViewModel.IsNewTime)
                accessabilityDescription += $"{flightTravelCardViewModel.StatusDate},";

            accessabilityDescription += $"{flightTravelCardViewModel.GateBelt},{flightTravelCardViewModel.GateBeltStatus}";

            // Exposes the whole card as one accessible element carrying the composed name.
            AutomationProperties.SetIsInAccessibleTree(this, true);
            AutomationProperties.SetName(this, accessabilityDescription);
        }
    }

    public Thickness CardMargin
    {
        get => (Thickness)GetValue(CardMarginProperty);
        set => SetValue(CardMarginProperty, value);
    }

    public double ReadMoreColumn
    {
        get => (double)GetValue(ReadMoreColumnProperty);
        set => SetValue(ReadMoreColumnProperty, value);
    }
}
