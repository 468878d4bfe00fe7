/*
 * Renders a trip's legs as a small map card: a Google map with start and stop pins, walking legs
 * drawn as rows of dots and vehicle legs as polylines coloured by mode, with a date-and-time
 * summary and a duration label below it. Setting ItemsSource stores the legs in legList and
 * rebuilds the grid, and the pin, label, camera and shape helpers all read that shared list. A
 * click on the collapsed map expands it to the parent's height less 58 and fits the camera to the
 * route. A tap on the bottom rows shrinks it back to 125 and recentres on the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Helpers;
using IxdaLix.Services.Enums;
using IxdaLix.Styles;
using IxdaLix.ViewModels;
using IxdaLix.ViewModels.Entur;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace IxdaLix.Views.Entur;

public class TransportMapView : Grid
{
	/// <summary>
	/// Legs from the last non-null ItemsSource; the pin, label and route helpers index its first
	/// and last entries, so they expect at least one leg.
	/// </summary>
	private List<EnTurTripBasicLegInfo> legList;

	/// <summary>
	/// Assigned inside GetMap before pins and route are added, because AddPins, DrawRoute and the
	/// click, collapse and expand handlers all work on this field.
	/// </summary>
	private Maui.GoogleMaps.Map map;

	public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource),
		typeof(IEnumerable<object>),
		typeof(TransportMapView),
		null,
		BindingMode.OneWay,
		propertyChanged: OnItemSourcePropertyChanged);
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
		var view = bindable as TransportMapView;
		view.ItemSourcePropertyChanged(newValue);
	}

	private void ItemSourcePropertyChanged(object newValue)
	{
		if (newValue is null)
		{
			return;
		}

		legList = newValue as List<EnTurTripBasicLegInfo>;

		RowSpacing = 0;
		// Definitions and children from an earlier source are cleared first, so a second
		// assignment rebuilds the grid instead of growing it.
		Children.Clear();
		ColumnDefinitions.Clear();
		RowDefinitions.Clear();
		// Three columns (auto, a 15-unit spacer, auto) and three rows: the map fills the star row,
		// the arrow icon sits in the 23-unit middle row and the labels in the 32-unit bottom row.
		ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
		ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) });
		ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

		RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
		RowDefinitions.Add(new RowDefinition { Height = new GridLength(23, GridUnitType.Absolute) });
		RowDefinitions.Add(new RowDefinition { Height = new GridLength(32, GridUnitType.Absolute) });

		// legList must already be set here, since GetMap reads it for the pins, the starting
		// region and the route.
		map = GetMap();
		this.AddChild(map, 0, 0, 3);
		CreateCollapseMapIcon();
		this.AddChild(GetTripDateSumaryLabel(), 0, 2, 3);
		this.AddChild(GetTripDurationLabel(), 2, 2);
		// The transparent tap target is added after the labels and covers rows 1 and 2 across all
		// three columns, so taps anywhere below the map collapse it.
		CreateCollapseMapButton();
		// Starts collapsed, so the arrow stays hidden until ExpandMap shows it.
		HideCollapseButton();
	}

	private Maui.GoogleMaps.Map GetMap()
	{
		map = new Maui.GoogleMaps.Map()
		{
			HeightRequest = 125,
			WidthRequest = Width,
			IsTrafficEnabled = false,
			IsIndoorEnabled = false,
			UiSettings =
			{
				ZoomControlsEnabled = false,
			},
			MapType = Maui.GoogleMaps.MapType.Street,
			MapStyle = Maui.GoogleMaps.MapStyle.FromJson(GoogleMapsStyle.TrafficStyle)
		};

		AddPins();
		// With scroll and zoom gestures off, the collapsed map acts as a fixed preview; ExpandMap
		// turns them back on.
		map.UiSettings.ScrollGesturesEnabled = false;
		map.UiSettings.ZoomGesturesEnabled = false;
		map.MapClicked += Map_MapClicked;
		// Opens centred on the trip's start with a 0.1-mile radius; the route is then drawn onto
		// the same map.
		map.MoveToRegion(Maui.GoogleMaps.MapSpan.FromCenterAndRadius(GetStartLocation(), Maui.GoogleMaps.Distance.FromMiles(0.1)), true);
		DrawRoute();

		return map;
	}

	private void AddPins()
	{
		var startPin = new Maui.GoogleMaps.Pin()
		{
			Type = Maui.GoogleMaps.PinType.Place,
			Label = GetTripStartPlace(),
			Address = GetTripStartAuthority(),
			Position = GetStartLocation(),
			Tag = "id_start",
			Icon = Maui.GoogleMaps.BitmapDescriptorFactory.FromBundle("start"),
		};
		var stopPin = new Maui.GoogleMaps.Pin()
		{
			Type = Maui.GoogleMaps.PinType.Place,
			Label = GetTripEndPlace(),
			Address = GetTripEndAuthority(),
			Position = GetEndLocation(),
			Tag = "id_stop",
			Icon = Maui.GoogleMaps.BitmapDescriptorFactory.FromBundle(LanguageHelper.CurrentLanguage().Equals("en") ? "stop" : "stopp"),
		};

		map.Pins.Add(startPin);
		map.Pins.Add(stopPin);
	}

	/// <summary>
	/// Picks where the first ride begins: a single vehicle leg gives empty text; a single walking
	/// leg, or a first leg that is a vehicle with a Line, gives that leg's FromPlace; otherwise the
	/// second leg's FromPlace is used. For walk, bus, walk it returns the bus leg's FromPlace.
	/// </summary>
	private string GetTripStartPlace()
	{
		if (legList.Count == 0)
		{
			return string.Empty;
		}

		if (legList.Count == 1 && legList[0].ModeNotFeet)
		{
			return string.Empty;
		}

		return (legList[0]?.Line is not null && legList[0].ModeNotFeet) || (legList.Count == 1 && legList[0].ModeIsFeet)
				? legList[0].FromPlace
				: legList.ElementAtOrDefault(1)?.FromPlace ?? string.Empty;
	}

	/// <summary>
	/// Uses the first leg's Line authority when that leg is a vehicle with a Line, otherwise the
	/// second leg's; a single walking leg, or a missing Line or Authority on the chosen leg, yields
	/// empty text.
	/// </summary>
	private string GetTripStartAuthority()
	{
		if (legList.Count == 0)
		{
			return string.Empty;
		}

		if (legList.Count == 1 && legList[0].ModeIsFeet)
		{
			return string.Empty;
		}

		return (legList[0]?.Line is not null && legList[0].ModeNotFeet)
			? legList[0].Line.Authority?.Name ?? string.Empty
			: legList.ElementAtOrDefault(1)?.Line?.Authority?.Name ?? string.Empty;
	}

	/// <summary>
	/// Takes ToPlaceName from the last leg when it has a Line, otherwise from the next-to-last leg,
	/// so a trailing leg without a Line is skipped. With one leg and no Line, index -1 gives no
	/// element and the result is empty.
	/// </summary>
	private string GetTripEndPlace()
	{
		if (legList.Count == 0)
		{
			return string.Empty;
		}

		if (legList.Count == 1 && legList.ElementAtOrDefault(0).ModeIsFeet)
		{
			return string.Empty;
		}

		return legList[^1].Line is not null
			? legList[^1]?.ToPlaceName ?? string.Empty
			: legList.ElementAtOrDefault(legList.Count - 2)?.ToPlaceName ?? string.Empty;
	}

	/// <summary>
	/// Chooses legs the same way as GetTripEndPlace but relies on the catch below: a
	/// NullReferenceException from a missing Line or Authority is reported through
	/// AppCenterCrashReport and becomes empty text, as does a null legList.
	/// </summary>
	private string GetTripEndAuthority()
	{
		try
		{
			if (legList is not null)
			{
				if (legList.Count == 1 && legList.ElementAtOrDefault(0).ModeIsFeet)
				{
					return string.Empty;
				}

				return legList[legList.Count - 1].Line == null ? legList.ElementAtOrDefault(legList.Count - 2)?.Line.Authority.Name : legList[legList.Count - 1].Line.Authority.Name;
			}
		}
		catch (NullReferenceException ex)
		{
			this.AppCenterCrashReport(nameof(GetTripEndAuthority), ex, new Dictionary<string, string> { { "Message", $"Error getting trip end authority, {ex.Message}" } });

			return string.Empty;
		}

		return string.Empty;
	}

	/// <summary>
	/// Only a map shorter than 130 expands on click; the collapsed height of 125 qualifies, while a
	/// map already expanded past 130 ignores clicks. The expand task is started without being
	/// awaited.
	/// </summary>
	private void Map_MapClicked(object sender, Maui.GoogleMaps.MapClickedEventArgs e)
	{
		if (map.Height < 130)
		{
			ExpandMap().RunForget();
		}
	}

	/// <summary>
	/// Zoom 15 with no bearing or tilt, animated over 700 ms; used when collapsing.
	/// </summary>
	private async Task MoveGoogleMapCameraToStart()
	{
		await map.AnimateCamera(Maui.GoogleMaps.CameraUpdateFactory.NewCameraPosition(
			new Maui.GoogleMaps.CameraPosition(
				GetStartLocation(),
				15,
				0,
				0)),
			TimeSpan.FromMilliseconds(700));
	}

	/// <summary>
	/// Fits the camera to the box spanned by the start and end points, with 50 padding, over one
	/// second. Each of the four branches handles one relative position and builds south-west and
	/// north-east corners: with start west and north of end, south-west is (end latitude, start
	/// longitude) and north-east is (start latitude, end longitude). When the points share a
	/// latitude or a longitude, no branch matches and the camera stays put.
	/// </summary>
	private async Task MoveGoogleMapCameraToCoverRoute()
	{
		if (GetStartLocation().Longitude < GetEndLocation().Longitude)
		{
			if (GetStartLocation().Latitude > GetEndLocation().Latitude)
			{
				Maui.GoogleMaps.Position SouthWestBounds = new Maui.GoogleMaps.Position(GetEndLocation().Latitude, GetStartLocation().Longitude);
				Maui.GoogleMaps.Position NorthEastBounds = new Maui.GoogleMaps.Position(GetStartLocation().Latitude, GetEndLocation().Longitude);

				await map.AnimateCamera(Maui.GoogleMaps.CameraUpdateFactory.NewBounds(new Maui.GoogleMaps.Bounds(SouthWestBounds, NorthEastBounds), 50), TimeSpan.FromSeconds(1));
			}
		}

		if (GetStartLocation().Longitude < GetEndLocation().Longitude)
		{
			if (GetStartLocation().Latitude < GetEndLocation().Latitude)
			{
				await map.AnimateCamera(Maui.GoogleMaps.CameraUpdateFactory.NewBounds(new Maui.GoogleMaps.Bounds(GetStartLocation(), GetEndLocation()), 50), TimeSpan.FromSeconds(1));
			}
		}

		if (GetStartLocation().Longitude > GetEndLocation().Longitude)
		{
			if (GetStartLocation().Latitude < GetEndLocation().Latitude)
			{
				Maui.GoogleMaps.Position SouthWestBounds = new Maui.GoogleMaps.Position(GetStartLocation().Latitude, GetEndLocation().Longitude);
				Maui.GoogleMaps.Position NorthEastBounds = new Maui.GoogleMaps.Position(GetEndLocation().Latitude, GetStartLocation().Longitude);

				await map.AnimateCamera(Maui.GoogleMaps.CameraUpdateFactory.NewBounds(new Maui.GoogleMaps.Bounds(SouthWestBounds, NorthEastBounds), 50), TimeSpan.FromSeconds(1));
			}
		}

		if (GetStartLocation().Longitude > GetEndLocation().Longitude)
		{
			if (GetStartLocation().Latitude > GetEndLocation().Latitude)
			{
				await map.AnimateCamera(Maui.GoogleMaps.CameraUpdateFactory.NewBounds(new Maui.GoogleMaps.Bounds(GetEndLocation(), GetStartLocation()), 50), TimeSpan.FromSeconds(1));
			}
		}
	}

	/// <summary>
	/// Uses the first leg that has FromPlaceCoords, so legs without start coordinates are skipped;
	/// when none has them, the default Position is returned.
	/// </summary>
	private Maui.GoogleMaps.Position GetStartLocation()
	{
		return legList.Where(l => l.FromPlaceCoords is not null).Select(l => new Maui.GoogleMaps.Position(l.FromPlaceCoords.Latitude, l.FromPlaceCoords.Longitude)).FirstOrDefault();
	}

	/// <summary>
	/// Always the last leg's ToPlaceCoords, with no fallback to an earlier leg.
	/// </summary>
	private Maui.GoogleMaps.Position GetEndLocation()
	{
		return new Maui.GoogleMaps.Position(legList[legList.Count - 1].ToPlaceCoords.Latitude, legList[legList.Count - 1].ToPlaceCoords.Longitude);
	}

	private void DrawRoute()
	{
		DrawWalkCircles();
		DrawVehiclePolyline();
	}

	/// <summary>
	/// Each walking leg gets a dot at both ends plus a row of dots between them; vehicle legs are
	/// left to DrawVehiclePolyline.
	/// </summary>
	private void DrawWalkCircles()
	{
		foreach (var leg in legList)
		{
			if (leg.ModeIsFeet)
			{
				var startPos = new Maui.GoogleMaps.Position(leg.FromPlaceCoords.Latitude, leg.FromPlaceCoords.Longitude);
				var endPos = new Maui.GoogleMaps.Position(leg.ToPlaceCoords.Latitude, leg.ToPlaceCoords.Longitude);

				map.Circles.Add(DrawCircle(startPos));
				map.Circles.Add(DrawCircle(endPos));
				DrawCirclesBetweenLocations(startPos, endPos);
			}
		}
	}

	/// <summary>
	/// One polyline per non-walking leg in its mode colour: straight from start to end when
	/// IntermediateQuaysIsNull, otherwise through every intermediate quay in list order.
	/// </summary>
	private void DrawVehiclePolyline()
	{
		foreach (var leg in legList)
		{
			if (!leg.ModeIsFeet)
			{
				var polyline = new Maui.GoogleMaps.Polyline
				{
					StrokeWidth = 3f,
					StrokeColor = GetTransportationColor(leg.Mode)
				};

				if (leg.IntermediateQuaysIsNull)
				{
					polyline.Positions.Add(new Maui.GoogleMaps.Position(leg.FromPlaceCoords.Latitude, leg.FromPlaceCoords.Longitude));
					polyline.Positions.Add(new Maui.GoogleMaps.Position(leg.ToPlaceCoords.Latitude, leg.ToPlaceCoords.Longitude));

					map.Polylines.Add(polyline);
				}
				else
				{
					polyline.Positions.Add(new Maui.GoogleMaps.Position(leg.FromPlaceCoords.Latitude, leg.FromPlaceCoords.Longitude));
					foreach (var l in leg.IntermediateQuays)
					{
						polyline.Positions.Add(new Maui.GoogleMaps.Position(l.Latitude, l.Longitude));
					}
					polyline.Positions.Add(new Maui.GoogleMaps.Position(leg.ToPlaceCoords.Latitude, leg.ToPlaceCoords.Longitude));

					map.Polylines.Add(polyline);
				}
			}
		}
	}

	/// <summary>
	/// A filled dot of 0.003 km (3 m) radius in the walk colour, used both for walk ends and for
	/// the dots between them.
	/// </summary>
	private Maui.GoogleMaps.Circle DrawCircle(Maui.GoogleMaps.Position pos)
	{
		return new Maui.GoogleMaps.Circle()
		{
			StrokeWidth = 3f,
			StrokeColor = Constants.AlrevelColors.Alrevel_googleMapPolylineWalk,
			FillColor = Constants.AlrevelColors.Alrevel_googleMapPolylineWalk,
			Center = pos,
			Radius = Maui.GoogleMaps.Distance.FromKilometers(0.003)
		};
	}

	private void DrawCirclesBetweenLocations(Maui.GoogleMaps.Position startPos, Maui.GoogleMaps.Position endPos)
	{
		// The 1.609344 * 1000 factor treats CalcDistance's result as miles and converts it to
		// metres. The negated check also returns on NaN, since NaN >= 1 is false.
		double meterDistanceBetweenTwoPoints = GeoCodeCalc.CalcDistance(startPos.Latitude, startPos.Longitude, endPos.Latitude, endPos.Longitude) * 1.609344 * 1000;
		if (!(meterDistanceBetweenTwoPoints >= 1))
		{
			return;
		}

		// Spacing of roughly every 6 m as a share of the leg: 20 m gives fraction 0.3 and
		// floor(1/0.3)=3 dots.
		double fraction = 6 / meterDistanceBetweenTwoPoints;
		if (fraction <= 0)
		{
			return;
		}

		double fractionStep = fraction;

		// The count equals floor(distance / 6): 100 m gives fraction 0.06 and 16 dots.
		int numberOfCircleBetweenProjectionPoints = (int)Math.Floor(1 / fraction);
		for (int i = 0; i < numberOfCircleBetweenProjectionPoints; i++)
		{
			// The last dot snaps to the end point once it is at least 0.9 of the way along: in the
			// 20 m case the third dot moves from 0.9 to 1.0, on top of the end circle. At 7 m the
			// single dot stays at about 0.86.
			if (i == numberOfCircleBetweenProjectionPoints - 1 && fraction >= 0.9)
			{
				fraction = 1.0;
			}
			// Linear interpolation of latitude and longitude, not a great-circle path.
			var pos = new Maui.GoogleMaps.Position(
				startPos.Latitude + ((endPos.Latitude - startPos.Latitude) * fraction),
				startPos.Longitude + ((endPos.Longitude - startPos.Longitude) * fraction)
			);

			map.Circles.Add(DrawCircle(pos));

			fraction += fractionStep;
		}
	}

	/// <summary>
	/// Any mode not listed falls back to the walk colour.
	/// </summary>
	private Microsoft.Maui.Graphics.Color GetTransportationColor(Mode transportationMode)
	{
		return transportationMode switch
		{
			Mode.Metro => Constants.AlrevelColors.Alrevel_googleMapPolylineSubway,
			Mode.Bus or Mode.Coach => Constants.AlrevelColors.Alrevel_googleMapPolylineBus,
			Mode.Rail => Constants.AlrevelColors.Alrevel_googleMapPolylineTrain,
			Mode.Tram => Constants.AlrevelColors.Alrevel_googleMapPolylineTram,
			Mode.Water => Constants.AlrevelColors.Alrevel_googleMapPolylineWater,
			Mode.Air => Constants.AlrevelColors.Alrevel_googleMapPolylineAirplane,
			_ => Constants.AlrevelColors.Alrevel_googleMapPolylineWalk,
		};
	}

	/// <summary>
	/// Arrow rotated -90 degrees as the collapse cue; hidden while the map is collapsed.
	/// </summary>
	private void CreateCollapseMapIcon()
	{
		var imageIcon = new NoAutomationImage
		{
			Source = "arrow_right.png",
			Rotation = -90,
			WidthRequest = 10,
			HeightRequest = 10,
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.End
		};

		this.AddChild(imageIcon, column: 1, row: 1);
	}

	private void CreateCollapseMapButton()
	{
		var contentView = new ContentView()
		{
			BackgroundColor = Colors.Transparent
		};

		this.AddChild(contentView, row: 1, rowspan: 2, columnspan: 3);

		SetContentViewTapGesture(contentView);
	}

	/// <summary>
	/// Tapping the overlay starts CollapseMap without awaiting it.
	/// </summary>
	private void SetContentViewTapGesture(ContentView collapseMapButton)
	{
		var contentViewTapRecognizer = new TapGestureRecognizer();
		contentViewTapRecognizer.Tapped += (s, e) =>
		{
			CollapseMap().RunForget();
		};

		collapseMapButton.GestureRecognizers.Add(contentViewTapRecognizer);
	}

	/// <summary>
	/// Restores the collapsed state that GetMap sets up: height 125 (under the 130 click threshold,
	/// so the next map click expands again), icon hidden, gestures and zoom controls off, then
	/// after 100 ms the camera moves to the start.
	/// </summary>
	private async Task CollapseMap()
	{
		HideCollapseButton();
		map.HeightRequest = 125;
		map.UiSettings.ZoomControlsEnabled = false;
		map.UiSettings.ScrollGesturesEnabled = false;
		map.UiSettings.ZoomGesturesEnabled = false;

		await Task.Delay(100);

		await MoveGoogleMapCameraToStart();
	}

	private async Task ExpandMap()
	{
		// The expanded height is the parent Grid's height less 58; Parent must be a Grid or this
		// cast throws.
		map.HeightRequest = ((Grid)Parent).Height - 58;
		ShowCollapseButton();
		map.UiSettings.ScrollGesturesEnabled = true;
		map.UiSettings.ZoomGesturesEnabled = true;
		map.UiSettings.ZoomControlsEnabled = true;

		await Task.Delay(100);

		await MoveGoogleMapCameraToCoverRoute();
	}

	/// <summary>
	/// Children[1] is the arrow image only because CreateCollapseMapIcon runs right after the map
	/// is added; changing the order of AddChild calls breaks this cast.
	/// </summary>
	private void HideCollapseButton()
	{
		((Microsoft.Maui.Controls.Image)Children[1]).IsVisible = false;
	}

	private void ShowCollapseButton()
	{
		((Microsoft.Maui.Controls.Image)Children[1]).IsVisible = true;
	}

	private ContentLabel GetTripDateSumaryLabel()
	{
		return new ContentLabel
		{
			Text = GetTripDateSumaryText(),
			Margin = new Thickness(17, 0, 0, 0),
			TextColor = Constants.AlrevelColors.alrevel_mellomGra
		};
	}

	private ContentLabel GetTripDurationLabel()
	{
		return new ContentLabel
		{
			Text = GetTripDurationText(),
			HorizontalTextAlignment = TextAlignment.End,
			Margin = new Thickness(0, 0, 17, 0),
			TextColor = Constants.AlrevelColors.alrevel_mellomGra
		};
	}

	/// <summary>
	/// Reads the first and last legs directly, so the list needs at least one leg: humanized start
	/// date and start time, a dash, then the last leg's end time.
	/// </summary>
	private string GetTripDateSumaryText() => $"{legList[0].StartDateHumanized} {legList[0].ExpectedStartTime} - {legList[^1].ExpectedEndTime}";

	private string GetTripDurationText()
	{
		try
		{
			// An OverflowException from DateHelper.GetTimeRange leaves the duration label empty
			// instead of breaking the layout.
			return DateHelper.GetTimeRange(legList[0].ExpectedStartTime, legList[^1].ExpectedEndTime);
		}
		catch (OverflowException)
		{
			return string.Empty;
		}
	}
}
