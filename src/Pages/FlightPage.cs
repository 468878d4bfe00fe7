/*
 * Gives static read, write and change-tracking functions for properties reached from a
 * FlightPageModel, in the shape MAUI typed bindings take: a getter returning a (value, resolved)
 * pair, an optional setter, and handler functions. Each getter walks its path one step at a time
 * from the model through Card and then Status, and stops with default, that is (null or false,
 * false), at the first null step. Setters walk the same way and drop the value when a step is
 * null. Numbered handlers return the objects along a path in order (model, then Card, then
 * Card.Status), the objects whose property changes can alter the end value.
 */
namespace IxdaLix.Pages;


[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Pages/Travel/FlightPage/FlightPage.xaml")]
public partial class FlightPage : global::IxdaLix.Pages.Base.BaseContentPage
{
	
	/// <summary>
	/// Reads ErrorMessage as a pair whose second item reports whether the path resolved. With a
	/// null model the result is (null, false); with a model whose message is null it is (null,
	/// true), so a caller can tell a missing source from an empty value.
	/// </summary>
	static 
	global::System.ValueTuple<string,global::System.Boolean> GetErrorMessage(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		// The parameter is copied into a local so that the null test and the property read below
		// act on the same reference.
		var __valueProvider = _p0;
		// `is not null` ignores any user-defined equality operator on the model type, so the test
		// checks the reference itself.
		return  __valueProvider is not null ? new(__valueProvider.ErrorMessage, true) : default;
	}
	/// <summary>
	/// Writes ErrorMessage back onto the model. When the model is null the value is dropped without
	/// an exception, so a write that arrives before a model is set has no effect.
	/// </summary>
	static void SetErrorMessage(global::IxdaLix.Pages.FlightPageModel _p0, string __val)
	{
		var __valueProvider = _p0;
		// Unlike the getters, this test uses `!=`, which would call a user-defined inequality
		// operator if the model type declared one.
		if (__valueProvider != null) (__valueProvider).ErrorMessage = __val;
	}
	/// <summary>
	/// A one-step path needs only one handler, and it returns the model itself, the object that
	/// holds ErrorMessage.
	/// </summary>
	static global::System.Object ErrorMessageHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// Command properties get a getter and a handler but no setter, so a command only flows from
	/// the model outward and cannot be replaced through these functions.
	/// </summary>
	static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand,global::System.Boolean> GetPullToUpdateCommand(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.PullToUpdateCommand, true) : default;
	}
	static global::System.Object PullToUpdateCommandHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// With a null model the default pair is (false, false). An unresolved path therefore reads as
	/// not refreshing, and only the flag separates it from a real false.
	/// </summary>
	static global::System.ValueTuple<global::System.Boolean,global::System.Boolean> GetIsRefreshing(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.IsRefreshing, true) : default;
	}
	/// <summary>
	/// Pairs with GetIsRefreshing to let the refreshing state be written back into the model, so
	/// model and view share one value in both directions.
	/// </summary>
	static void SetIsRefreshing(global::IxdaLix.Pages.FlightPageModel _p0, bool __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).IsRefreshing = __val;
	}
	static global::System.Object IsRefreshingHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// This command is typed as the synchronous IRelayCommand, while the other commands here are
	/// IAsyncRelayCommand, so callers can rely only on the synchronous command members for it.
	/// </summary>
	static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IRelayCommand,global::System.Boolean> GetUserScrolledPageCommand(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.UserScrolledPageCommand, true) : default;
	}
	static global::System.Object UserScrolledPageCommandHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// Read-only, like the other commands: there is a getter and a handler and nothing writes
	/// MoveBackCommand.
	/// </summary>
	static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand,global::System.Boolean> GetMoveBackCommand(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.MoveBackCommand, true) : default;
	}
	static global::System.Object MoveBackCommandHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// A two-step path from model to Card to FlightName. Example: a model whose Card is null gives
	/// (null, false), and a Card whose FlightName is null gives (null, true).
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardFlightName(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			// Card is read once into a local, so the null test and the FlightName read use the
			// same Card even if the model's Card is replaced in between.
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				return new(__valueProvider0.FlightName, true);
			}
		}
		return default;
	}
	/// <summary>
	/// Handler0 covers replacement of Card on the model, and Handler1 covers changes to FlightName
	/// on the current Card. Together they cover both ways the end value can change.
	/// </summary>
	static global::System.Object CardFlightNameHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardFlightNameHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	/// <summary>
	/// A three-step path (model, Card, Status, ArrivalAirport), so it needs three nested null tests
	/// and, below, three handlers.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusArrivalAirport(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				// Status is taken from the local Card and not read again from the model, so all
				// three steps refer to one consistent chain.
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.ArrivalAirport, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusArrivalAirportHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusArrivalAirportHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	/// <summary>
	/// Reads Card.Status afresh on each call, so after Card or Status is replaced it returns the
	/// new Status and not the one seen earlier.
	/// </summary>
	static global::System.Object CardStatusArrivalAirportHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Same two-step walk as GetCardFlightName, but FullDate also has a setter below, so this path
	/// can be written as well as read.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardFullDate(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				return new(__valueProvider0.FullDate, true);
			}
		}
		return default;
	}
	/// <summary>
	/// Writes onto the Card object, not onto the model. If either the model or its Card is null,
	/// the value is discarded.
	/// </summary>
	static void SetCardFullDate(global::IxdaLix.Pages.FlightPageModel _p0, string __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 != null) (__valueProvider0).FullDate = __val;
		}
	}
	static global::System.Object CardFullDateHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardFullDateHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	/// <summary>
	/// A direct model property with both getter and setter, unlike the read-only FlightName on
	/// Card.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetFlightCardAccessibility(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.FlightCardAccessibility, true) : default;
	}
	/// <summary>
	/// Allows FlightCardAccessibility to be written back into the model. A null model makes the
	/// write a no-op.
	/// </summary>
	static void SetFlightCardAccessibility(global::IxdaLix.Pages.FlightPageModel _p0, string __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).FlightCardAccessibility = __val;
	}
	static global::System.Object FlightCardAccessibilityHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// Read-only three-step path to the departure IATA code. Any null step yields (null, false).
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusDepartureIata(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.DepartureIata, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusDepartureIataHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusDepartureIataHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusDepartureIataHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Mirrors GetCardStatusDepartureIata for the arrival side, with the same null handling and
	/// three handlers.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusArrivalIata(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.ArrivalIata, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusArrivalIataHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusArrivalIataHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusArrivalIataHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Read-only access to DepartureAirport through Card.Status. Paired with
	/// GetCardStatusArrivalAirport for the opposite end.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusDepartureAirport(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.DepartureAirport, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusDepartureAirportHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusDepartureAirportHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusDepartureAirportHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Reads the same Card.Status.ArrivalAirport as GetCardStatusArrivalAirport, giving a second,
	/// separate getter and handler set for that path.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusArrivalAirport2(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.ArrivalAirport, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusArrivalAirport2Handler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusArrivalAirport2Handler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusArrivalAirport2Handler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// The value type is DateTime?, so a broken chain gives (null, false) and a resolved chain with
	/// no date gives (null, true). Only the flag tells them apart.
	/// </summary>
	static global::System.ValueTuple<global::System.DateTime?,global::System.Boolean> GetCardStatusDepartureDate(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.DepartureDate, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusDepartureDateHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusDepartureDateHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusDepartureDateHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Duration is read as a string from Status. Like the other Status reads, it has no setter.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusDuration(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.Duration, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusDurationHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusDurationHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusDurationHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// DurationAccessibility is a separate property from Duration, so the two strings are read and
	/// tracked independently.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusDurationAccessibility(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.DurationAccessibility, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusDurationAccessibilityHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusDurationAccessibilityHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusDurationAccessibilityHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Like the departure date getter: a nullable DateTime where the flag, not the value, tells
	/// whether Card and Status were both present.
	/// </summary>
	static global::System.ValueTuple<global::System.DateTime?,global::System.Boolean> GetCardStatusArrivalDate(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.ArrivalDate, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusArrivalDateHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusArrivalDateHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusArrivalDateHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// A bool at the end of a three-step path. Example: a null Status gives (false, false), while a
	/// Status with IsDepartureNewTime false gives (false, true).
	/// </summary>
	static global::System.ValueTuple<global::System.Boolean,global::System.Boolean> GetCardStatusIsDepartureNewTime(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.IsDepartureNewTime, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusIsDepartureNewTimeHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusIsDepartureNewTimeHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusIsDepartureNewTimeHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// StatusDepartureDate is a string property, distinct from the DateTime? DepartureDate above,
	/// so each has its own getter and handlers.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusStatusDepartureDate(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.StatusDepartureDate, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusStatusDepartureDateHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusStatusDepartureDateHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusStatusDepartureDateHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// Same shape as GetCardStatusIsDepartureNewTime for the arrival flag. An unresolved path reads
	/// as false with the flag false.
	/// </summary>
	static global::System.ValueTuple<global::System.Boolean,global::System.Boolean> GetCardStatusIsArrivalNewTime(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.IsArrivalNewTime, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusIsArrivalNewTimeHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusIsArrivalNewTimeHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusIsArrivalNewTimeHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// String counterpart on Status to the nullable ArrivalDate, read-only like the other Status
	/// values.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardStatusStatusArrivalDate(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				var __valueProvider1 = __valueProvider0.Status;
				if (__valueProvider1 is not null)
				{
					return new(__valueProvider1.StatusArrivalDate, true);
				}
			}
		}
		return default;
	}
	static global::System.Object CardStatusStatusArrivalDateHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardStatusStatusArrivalDateHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	static global::System.Object CardStatusStatusArrivalDateHandler2(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card.Status;
	/// <summary>
	/// A direct model string with both getter and setter, so it can be written back without going
	/// through Card.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetBeltCheckinGateStatus(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.BeltCheckinGateStatus, true) : default;
	}
	static void SetBeltCheckinGateStatus(global::IxdaLix.Pages.FlightPageModel _p0, string __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).BeltCheckinGateStatus = __val;
	}
	static global::System.Object BeltCheckinGateStatusHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// A two-step read of GateBelt from Card. It has no setter, unlike BeltCheckinGateStatus on the
	/// model.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetCardGateBelt(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		if (__valueProvider is not null)
		{
			var __valueProvider0 = __valueProvider.Card;
			if (__valueProvider0 is not null)
			{
				return new(__valueProvider0.GateBelt, true);
			}
		}
		return default;
	}
	static global::System.Object CardGateBeltHandler0(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	static global::System.Object CardGateBeltHandler1(global::IxdaLix.Pages.FlightPageModel _p0) => _p0.Card;
	/// <summary>
	/// With a null model the pair is (false, false), the same value as a model that reports no
	/// flight status, apart from the flag.
	/// </summary>
	static global::System.ValueTuple<global::System.Boolean,global::System.Boolean> GetHasFlightStatus(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.HasFlightStatus, true) : default;
	}
	/// <summary>
	/// Lets HasFlightStatus be written back into the model. A null model drops the write.
	/// </summary>
	static void SetHasFlightStatus(global::IxdaLix.Pages.FlightPageModel _p0, bool __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).HasFlightStatus = __val;
	}
	static global::System.Object HasFlightStatusHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// A model-level string, separate from the Status object under Card.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetFlightStatus(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.FlightStatus, true) : default;
	}
	static void SetFlightStatus(global::IxdaLix.Pages.FlightPageModel _p0, string __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).FlightStatus = __val;
	}
	static global::System.Object FlightStatusHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// Returns the collection reference itself. The single handler tracks only replacement of
	/// FlightTileList on the model, while additions and removals within the list are raised by the
	/// ObservableCollection itself.
	/// </summary>
	static global::System.ValueTuple<global::System.Collections.ObjectModel.ObservableCollection<global::IxdaLix.ViewModels.FlightPageTileModel>,global::System.Boolean> GetFlightTileList(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.FlightTileList, true) : default;
	}
	/// <summary>
	/// Replaces the whole collection on the model rather than changing its items.
	/// </summary>
	static void SetFlightTileList(global::IxdaLix.Pages.FlightPageModel _p0, global::System.Collections.ObjectModel.ObservableCollection<global::IxdaLix.ViewModels.FlightPageTileModel> __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).FlightTileList = __val;
	}
	static global::System.Object FlightTileListHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// A model-level formatted string with getter and setter and one handler on the model.
	/// </summary>
	static global::System.ValueTuple<global::System.String,global::System.Boolean> GetLastUpdatedFlightsFormatted(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.LastUpdatedFlightsFormatted, true) : default;
	}
	static void SetLastUpdatedFlightsFormatted(global::IxdaLix.Pages.FlightPageModel _p0, string __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).LastUpdatedFlightsFormatted = __val;
	}
	static global::System.Object LastUpdatedFlightsFormattedHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// ShareFlightCommand takes a FlightTravelCardViewModel as its parameter, the same type as
	/// Card, so a consumer can pass a card to it.
	/// </summary>
	static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<global::IxdaLix.ViewModels.FlightTravelCardViewModel>,global::System.Boolean> GetShareFlightCommand(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.ShareFlightCommand, true) : default;
	}
	static global::System.Object ShareFlightCommandHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// A one-step read of Card itself, separate from the two- and three-step paths that start at
	/// Card.
	/// </summary>
	static global::System.ValueTuple<global::IxdaLix.ViewModels.FlightTravelCardViewModel,global::System.Boolean> GetCard(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.Card, true) : default;
	}
	/// <summary>
	/// Replacing Card changes what every Card and Card.Status getter above returns on its next
	/// call. A null model drops the new card.
	/// </summary>
	static void SetCard(global::IxdaLix.Pages.FlightPageModel _p0, global::IxdaLix.ViewModels.FlightTravelCardViewModel __val)
	{
		var __valueProvider = _p0;
		if (__valueProvider != null) (__valueProvider).Card = __val;
	}
	static global::System.Object CardHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
	/// <summary>
	/// The last command property, read-only like the others, with its one handler on the model.
	/// </summary>
	static global::System.ValueTuple<global::CommunityToolkit.Mvvm.Input.IAsyncRelayCommand,global::System.Boolean> GetDeleteFlightCommand(global::IxdaLix.Pages.FlightPageModel _p0)
	{
		var __valueProvider = _p0;
		return  __valueProvider is not null ? new(__valueProvider.DeleteFlightCommand, true) : default;
	}
	static global::System.Object DeleteFlightCommandHandler(global::IxdaLix.Pages.FlightPageModel _p0) => _p0;
}
