/*
 * Builds string-keyed property dictionaries and sends them as App Center Analytics events under
 * category names. Two patterns coexist: some methods write into the shared static data field and
 * then call TrackUserEvent or TrackEvent, which send that field; others build a local dictionary
 * from ResetEventDictionary and pass it to TrackEvent, which adopts it as the field before
 * sending. TrackEvent appends screen-reader, location and login state, sends, then replaces the
 * field with a fresh dictionary seeded with build number and language. Keys written into the
 * shared field without a following send, as SetupFlightMetaData does, go out with whichever event
 * is sent next.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using System.Linq;
using IxdaLix.Extensions;
using IxdaLix.Constants;
using IxdaLix.Services;
using Prism.Ioc;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;
using IxdaLix.Models;
using IxdaLix.Enums;
using System.Globalization;

namespace IxdaLix.AppAnalytics
{
    public static class AppCenterAnalytics
    {
        /// <summary>
        /// Shared property bag that several methods fill before calling TrackUserEvent or
        /// TrackEvent. It is replaced with a fresh dictionary after each send.
        /// </summary>
        static Dictionary<string, string> data = ResetEventDictionary();

        /// <summary>
        /// Maps an AppFeatureVersion to a single-letter prefix; any value outside the five named
        /// members falls back to "A", so an undefined cast such as (AppFeatureVersion)9 is reported
        /// as A.
        /// </summary>
        static string FeatureVersion(AppFeatureVersion featureVersion)
        {
            switch (featureVersion)
            {
                case AppFeatureVersion.VersionA:
                    return "A";
                case AppFeatureVersion.VersionB:
                    return "B";
                case AppFeatureVersion.VersionC:
                    return "C";
                case AppFeatureVersion.VersionD:
                    return "D";
                case AppFeatureVersion.VersionE:
                    return "E";
                default:
                    return "A";
            }
        }
        #region AIEvents

        public static void TrackGenerelUseofAI(string eventToTrack)
        {
            // The local name shadows the static field; anything already waiting in the shared
            // field is discarded when TrackEvent swaps this dictionary in.
            var data = ResetEventDictionary();
            data["Event"] = eventToTrack;
            TrackEvent(AppCenterEventCategory.AIGeneralCategory, data);
        }

        public static void TrackSpecificUseofAI(string category, string eventToTrack)
        {
            var data = ResetEventDictionary();
            data["Event"] = eventToTrack;
            TrackEvent(category, data);
        }


        public static void TrackInterestingResultAI(string category, string interesting)
        {
            var data = ResetEventDictionary();
            // The value goes under an "Interesting" key rather than "Event", so this event has no
            // Event key.
            data["Interesting"] = interesting;
            TrackEvent(category, data);
        }

        #endregion

        #region FlightCardEvents
        public static void TrackEventFlightCard(string eventToTrack)
        {
            var data = ResetEventDictionary();
            data["Event"] = eventToTrack;
            TrackEvent(AppCenterEventCategory.FlightCardCategory, data);
        }
        #endregion

        /// <summary>
        /// Tracking events functions
        /// </summary>
        #region MyTravelsEvents

        public static void TrackEventMyTravels(string eventToTrack, int numbersOfFlights = -1)
        {
            // Writes into the shared field; with the default of -1 the event reports "-1" flights.
            // TrackUserEvent then adds the Event key and sends.
            data["NumbersOfFlights"] = numbersOfFlights.ToString();
            TrackUserEvent("MyTravels", eventToTrack);
        }

        #endregion

        #region ServicesEvents
        public static void TrackEventServices(string eventToTrack, string page, string iata = null)
        {
            // Page and the optional IATA code join whatever earlier unsent calls left in the
            // shared field, and all of it is sent together.
            data["Page"] = page;

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }
            TrackUserEvent("Services", eventToTrack);
        }

        public static void TrackEventLostLuggage(string eventToTrack, string iata, string airlinename, string contactType = null, string flightPageNav = null)
        {
            // Uses a fresh dictionary and TrackUserEventCustomMeta, so the screen-reader key that
            // TrackEvent adds is absent from this event.
            var data = ResetEventDictionary();
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }

            // When both are given, the airline name itself becomes the key and the contact type
            // its value; with only the airline name it goes under the fixed LostLuggageAirline
            // key. A contact type without an airline name is dropped.
            if (airlinename.IsPresent() && contactType.IsPresent())
            {
                data[airlinename] = contactType;
            }
            else if (airlinename.IsPresent())
            {
                data[AppCenterEventCategory.LostLuggageAirline] = airlinename;
            }

            // The navigation source is likewise used as a key, with the event name as its value.
            if (flightPageNav.IsPresent())
            {
                data[flightPageNav] = eventToTrack;
            }

            TrackUserEventCustomMeta(AppCenterEventCategory.LostLuggageCategory, eventToTrack, data);
        }
        #endregion

        #region Airports
        public static void TrackEventAirports(string eventToTrack)
        {

            TrackUserEvent("AirportListEvents", eventToTrack);
        }

        public static void TrackSearchEventAirports(string searchTerm)
        {
            // An empty search term returns before touching the shared field, so no event is sent.
            if (searchTerm.NotPresent())
            {
                return;
            }

            // TrackEvent is called without a dictionary, so the shared field with this key is
            // sent; no Event key is added here.
            data["SeachedAirport"] = searchTerm;
            TrackEvent("AirportListEvents");
        }
        #endregion

        #region EVCharging

        public static void TrackEventEvCharging(string eventToTrack, string iata)
        {
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }
            TrackUserEvent(AppCenterEventCategory.EvChargingCategory, eventToTrack);
        }
        #endregion

        #region Parkings
        /// <summary>
        /// Sends up to two events: one to a category suffixed by airport group, then one to the
        /// base BookParking category.
        /// </summary>
        public static void TrackEventBookParking(string eventToTrack, string iata, bool? userloggedIn = null)
        {
            if (userloggedIn != null)
            {
                // Stored as the bool's text, "True" or "False".
                data[AppCenterEventCategory.UserLoggedInParam] = userloggedIn.Value.ToString();
            }

            // Copied before the first send because TrackEvent replaces the field afterwards; the
            // copy lets the second event carry the same login key and any keys other calls left in
            // the field.
            var parkingData = new Dictionary<string, string>(data);
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
                parkingData[AppCenterEventCategory.IataEventParam] = iata;
                // OSL gets its own suffix, codes matching AirportIsBAirport get the main suffix,
                // and any other code sends no suffixed event, though the base event below still
                // goes out.
                if (iata.Equals("OSL"))
                {
                    TrackUserEvent($"{AppCenterEventCategory.BookParkingEventCategory}_{AppCenterEventCategory.ParkingEventCategoryOSLPostFix}", eventToTrack);
                }
                else if (AirportHelper.AirportIsBAirport(iata))
                {
                    TrackUserEvent($"{AppCenterEventCategory.BookParkingEventCategory}_{AppCenterEventCategory.ParkingEventCategoryMainPostFix}", eventToTrack);
                }
            }
            else
            {
                // Without an IATA code the suffixed event goes to the rest category.
                TrackUserEvent($"{AppCenterEventCategory.BookParkingEventCategory}_{AppCenterEventCategory.ParkingEventCategoryRestPostFix}", eventToTrack);
            }

            // This second call sends the same login and airport keys as the suffixed call.
            data = parkingData;
            TrackUserEvent(AppCenterEventCategory.BookParkingEventCategory, eventToTrack);
        }

        public static void TracParkingUserInfoChanged(string eventToTrack, string iata)
        {
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }
            TrackUserEvent(AppCenterEventCategory.ParkingChangeUserInfoCategory, eventToTrack);
        }

        public static void TrackParkingsBookCancel(string eventToTrack, string iata)
        {
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }

            TrackUserEvent(AppCenterEventCategory.BookCancelParkingEventCategory, eventToTrack);
        }

        /// <summary>
        /// eventToTrack takes priority over result; if both are empty only the base and state keys
        /// are sent.
        /// </summary>
        public static void TrackFindParkingBooking(string iata, string eventToTrack = null, string result = null)
        {
            var data = ResetEventDictionary();

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }
            if (eventToTrack.IsPresent())
            {
                data["Event"] = eventToTrack;
            }
            else if (result.IsPresent())
            {
                data["Result"] = result;
            }

            TrackEvent(AppCenterEventCategory.FindParkingBookingEventCategory, data);
        }
        public static void TrackModifyParkingBooking(string eventToTrack, string iata, bool? userloggedIn = null, DateTime? travelTime = null)
        {
            // Both sends below reuse this one local dictionary; TrackEvent writes its state keys
            // into it on the first send and overwrites them on the second.
            var data = ResetEventDictionary();
            data["Event"] = eventToTrack;

            if (userloggedIn != null)
            {
                data[AppCenterEventCategory.UserLoggedInParam] = userloggedIn.Value.ToString();
            }

            if (travelTime != null)
            {
                // Bucketed by TimeBeforeTravel; a travel time 3.5 hours ahead gives "2-5".
                data[AppCenterEventCategory.ModifiedTimeBeforeEvent] = TimeBeforeTravel(travelTime);
            }

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
                // Same airport grouping as TrackEventBookParking: OSL, then AirportIsBAirport,
                // otherwise no suffixed event when a code is present.
                if (iata.Equals("OSL"))
                {
                    TrackEvent($"{AppCenterEventCategory.ModifyParkingBookingEventCategory}_{AppCenterEventCategory.ParkingEventCategoryOSLPostFix}", data);
                }
                else if (AirportHelper.AirportIsBAirport(iata))
                {
                    TrackEvent($"{AppCenterEventCategory.ModifyParkingBookingEventCategory}_{AppCenterEventCategory.ParkingEventCategoryMainPostFix}", data);
                }
            }
            else
            {
                TrackEvent($"{AppCenterEventCategory.ModifyParkingBookingEventCategory}_{AppCenterEventCategory.ParkingEventCategoryRestPostFix}", data);
            }

            TrackEvent(AppCenterEventCategory.ModifyParkingBookingEventCategory, data);
        }

        public static void TrackTimeBeforeParking(string iata, DateTime? travelTime = null)
        {
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }

            // With no travel time this key is sent with an empty value.
            data[AppCenterEventCategory.TimeBeforeParkingEvent] = TimeBeforeTravel(travelTime);
            // The bucket constant serves both as the stored key and as the Event value.
            TrackUserEvent(AppCenterEventCategory.TimeBeforeParkingCategory, AppCenterEventCategory.TimeBeforeParkingEvent);
        }

        public static void TrackParkingProductSelected(string parkingProduct)
        {
            var data = ResetEventDictionary();
            data[AppCenterEventCategory.ParkingProductSelectedEvent] = parkingProduct;

            // Always uses the OSL suffix and the TimeBeforeParking event name, whatever airport
            // the product belongs to.
            TrackUserEventCustomMeta($"{AppCenterEventCategory.TimeBeforeParkingCategory}_{AppCenterEventCategory.ParkingEventCategoryOSLPostFix}", AppCenterEventCategory.TimeBeforeParkingEvent, data);
        }


        public static void TrackParkingProductPurchased(string parkingProduct)
        {
            var data = ResetEventDictionary();
            data[AppCenterEventCategory.ParkingProductPurchasedEvent] = parkingProduct;

            TrackUserEventCustomMeta($"{AppCenterEventCategory.ParkingProductCategory}_{AppCenterEventCategory.ParkingEventCategoryOSLPostFix}", AppCenterEventCategory.TimeBeforeParkingEvent, data);
        }

        public static void TrackUsersLoggedInTroughOutParking(string eventName, bool userLoggedIn)
        {
            // Sent with Analytics.TrackEvent directly, so only build, language and the one key
            // below are included; no screen-reader, location or login keys.
            var data = ResetEventDictionary();

            // With an event name, that name becomes the key and the login state picks the value;
            // without one, a fixed click-to-log-in value goes under Event.
            if (eventName.IsPresent())
            {
                data[eventName] = userLoggedIn ? AppCenterEventCategory.ParkingUserIsLoggedInEvent : AppCenterEventCategory.ParkingUserNotLoggedInEvent;
            }
            else
            {
                data["Event"] = AppCenterEventCategory.ParkingUserClickedlLogIn;
            }

            Analytics.TrackEvent(AppCenterEventCategory.ParkingLoggedInUsers, data);
        }
        #endregion

        public static void TrackEventTripPlanner(string eventName, string eventValue)
        {
            // The caller's event name becomes a key in the shared field, and the event goes out
            // under the EnTur category without an Event key.
            data[eventName] = eventValue;
            TrackEvent("EnTur");
        }

        public static void TrackEventContactPhone(string facility, string iata, string fromPageName, string category)
        {
            TrackEventContactFacility(facility, iata, fromPageName, category, "Phone");
        }

        public static void TrackEventContactEmail(string facility, string iata, string fromPageName, string category)
        {
            TrackEventContactFacility(facility, iata, fromPageName, category, "Email");
        }
        /// <summary>
        /// Shared by the phone and email variants; the contact type ends up as the Event value
        /// under the ContactFacility category.
        /// </summary>
        public static void TrackEventContactFacility(string facility, string iata, string fromPageName, string category, string type)
        {
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }
            data["Facility"] = facility;
            data["SourcePage"] = fromPageName;
            data["Category"] = category;
            TrackUserEvent("ContactFacility", type);
        }

        #region Travel
        public static void SetupFlightMetaData(DateTime? travelTime, string direction, string iata)
        {
            // Only fills the shared field and sends nothing; direction, time bucket and IATA code
            // go out with the next event sent through the field, where a later key of the same
            // name overwrites them.
            data["Direction"] = direction;
            data["TimeBeforeTravel"] = TimeBeforeTravel(travelTime);

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }
        }
        #endregion

        #region Sharing
        public static void TrackEventSharing(string eventToTrack)
        {
            TrackUserEvent(AppCenterEventCategory.SharingTravelEventCategory, eventToTrack);
        }
        #endregion

        #region Assistant
        public static void TrackEventAssistant(string eventToTrack)
        {
            TrackUserEvent("AssistantEvents", eventToTrack);
        }
        #endregion

        #region UserMetaDAta
        public static void TrackUserMetaDataSession()
        {
            // Sends whatever has accumulated in the shared field plus the state keys, with no
            // Event key of its own.
            TrackEvent("UserMetaData_Session");
        }
        #endregion

        #region GeofenceEvent
        public static void TrackGeofence(string eventToTrack, bool hadFollowedFlight, DateTime? travelTime = null)
        {
            data["HadFollowedFlight"] = hadFollowedFlight.ToString();
            // A null travel time stores an empty value here.
            data["TimeBeforeTravel"] = TimeBeforeTravel(travelTime);
            data["Event"] = eventToTrack;
            TrackEvent(AppCenterEventCategory.GeofenceEventCategory);
        }

        #endregion

        #region Kpi Events

        public static void TrackMyTravelsKPIEvent(string eventToTrack, int numbersOfFlights, Travel travel, string iata)
        {
            var data = ResetEventDictionary();
            // Flight keys are added only when both travel and its flight exist; otherwise the KPI
            // event carries just the base keys, the optional IATA code and the state keys.
            if (travel != null && travel.Flight != null)
            {
                // Arrivals take the arrival's local date, every other direction the departure's; a
                // missing leg gives null, which leaves the hour slot and time bucket empty.
                var travelTimeDatetime = travel.TravelContext.ToDirection() == Enums.Direction.Arrival ?
                                   travel.Flight.Arrival?.FlightArrivalDateLocal :
                                   travel.Flight.Departure?.FlightDepartureDateLocal;

                var direction = travel.TravelContext.ToDirection().ToString();
                // First throws on an empty FlightIds sequence, so a flight here needs at least one
                // id.
                var flightId = travel.Flight.FlightIds.First().FlightId;

                // Arrival IATA, then departure IATA, then the first three letters of the
                // direction, lowercased: arrival AAA, departure BBB and direction Arrival give
                // "aaa_bbb_arr". Substring needs the direction text to have at least three
                // characters.
                var flightShortCut = $"{travel.Flight.Arrival?.AirportIata}_{travel.Flight.Departure?.AirportIata}_{direction.Substring(0, 3)}".ToLower();

                data[AppCenterEventCategory.FlightNumberEventProp] = flightId;
                data[AppCenterEventCategory.NumbersOfFlightsEventProp] = numbersOfFlights.ToString();
                data[AppCenterEventCategory.DirectionEventProp] = direction;
                data[AppCenterEventCategory.HourSlotEventProp] = WithinOurSlot(travelTimeDatetime);
                data[AppCenterEventCategory.TimeBeforeTravelEventProp] = TimeBeforeTravel(travelTimeDatetime);
                data[AppCenterEventCategory.FlightShortEventProp] = flightShortCut;
                // Appends the flight id and the time of day as hhmm in invariant culture, so 07:05
                // ends in "_0705"; a null time leaves a trailing underscore.
                data[AppCenterEventCategory.FlightLongEventProp] = $"{flightShortCut}_{flightId}_{travelTimeDatetime?.TimeOfDay.ToString(
                    "hhmm",
                                                                                                                                        CultureInfo.InvariantCulture)}"
                                                                                                                                        .ToLower();
            }

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }

            // TrackKPIEvent prefixes the category with "KPI-".
            TrackKPIEvent(AppCenterEventCategory.MyTravelsCategory, eventToTrack, data);
        }

        public static void TrackFlightSearch(string iata,
                                             string seacrchTerm = null,
                                             string eventToTrack = null,
                                             string scrollEvent = null)
        {
            var data = ResetEventDictionary();
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.IataEventParam] = iata;
            }

            // Exactly one search-event value is set, in priority order: scroll event, then search
            // term, then followed flight, otherwise the opened value.
            if (scrollEvent.IsPresent())
            {
                data[AppCenterEventCategory.FlightSearchSearchEvent] = scrollEvent;
            }
            else if (seacrchTerm.IsPresent())
            {
                data[AppCenterEventCategory.FlightSearchSearchEvent] = AppCenterEventCategory.SearchingFlightSearchEvent;
                data[AppCenterEventCategory.FlightSearchEventSearchTermParam] = seacrchTerm;
            }
            else if (eventToTrack.IsPresent())
            {
                data[AppCenterEventCategory.FlightSearchSearchEvent] = AppCenterEventCategory.FollowSearchedSearchEvent;
                data[AppCenterEventCategory.FlightSearchEventFollowSearchedParam] = eventToTrack;
            }
            else
            {
                data[AppCenterEventCategory.FlightSearchSearchEvent] = AppCenterEventCategory.OpenedFlightSearchEvent;
            }

            TrackEvent(AppCenterEventCategory.FlightSearchEventCategory, data);
        }

        public static void TrackEventFacilities(string eventToTrack,
                                      bool isShopping,
                                      string filter = null,
                                      string page = null,
                                      string iata = null)
        {
            var data = ResetEventDictionary();

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.AirportEvent] = iata;
            }

            if (page.IsPresent())
            {
                data[AppCenterEventCategory.FromPageEvent] = page;
            }

            // A filter replaces the facility key, so eventToTrack is not recorded when a filter is
            // given; isShopping only picks the category.
            if (filter.IsPresent())
            {
                data[AppCenterEventCategory.FilterEvent] = filter;
            }
            else
            {
                data[AppCenterEventCategory.FacilityEvent] = eventToTrack;
            }

            TrackEvent(isShopping ? AppCenterEventCategory.ShoppingFacilitiesEventCategory : AppCenterEventCategory.FoodDrinksFacilitiesEventCategory, data);
        }

        public static void TrackEventFavouriteFacilities(string eventToTrack, string name, string iata = null)
        {
            var data = ResetEventDictionary();

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.AirportEvent] = iata;
            }

            data[AppCenterEventCategory.FacilityEvent] = eventToTrack;

            // Equals is called on eventToTrack, so it must not be null; its value decides which
            // key holds the facility name, and anything other than added or removed counts as
            // opened.
            if (eventToTrack.Equals(AppCenterEventCategory.AddedFavouriteFacility))
            {
                data[AppCenterEventCategory.FavouriteAddFacilityName] = name;
            }
            else if (eventToTrack.Equals(AppCenterEventCategory.RemovedFavouriteFacility))
            {
                data[AppCenterEventCategory.FavouriteRmvFacilityName] = name;
            }
            else
            {
                data[AppCenterEventCategory.FavouriteOpenedFacilityName] = name;
            }

            TrackEvent(AppCenterEventCategory.FavouriteFacilitiesEventCategory, data);
        }

        public static void TrackEventTipsOffer(string eventCategory, string eventToTrack, string page = null, string iata = null)
        {
            var data = ResetEventDictionary();
            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.AirportEvent] = iata;
            }

            // When page is given only the page is recorded and eventToTrack is left out.
            if (page.IsPresent())
            {
                data[AppCenterEventCategory.FromPageEvent] = page;
            }
            else
            {
                data[AppCenterEventCategory.TipsEvent] = eventToTrack;
            }

            TrackEvent(eventCategory, data);
        }

        public static void TrackTravelInfoUsage(string eventToTrack, string readMore = null)
        {
            var data = ResetEventDictionary();

            // eventToTrack wins over readMore; with neither, only base and state keys are sent.
            if (eventToTrack.IsPresent())
            {
                data[AppCenterEventCategory.TravelEvent] = eventToTrack;
            }
            else if (readMore.IsPresent())
            {
                data[AppCenterEventCategory.ReadMoreTravel] = readMore;
            }

            TrackEvent(AppCenterEventCategory.TravelInfoEventCategory, data);
        }

        public static void TrackEventCoupon(string eventToTrack, string shop = null, string iata = null)
        {
            // Starts empty instead of from ResetEventDictionary, and both sends pass withMetaData
            // false, so these events carry no build, language or state keys.
            var data = new Dictionary<string, string>();

            var date = DateTime.Today;
            // The dated category appends the month name and day, formatted in Norwegian culture,
            // uppercased and joined by an underscore.
            string couponCategory = AppCenterEventCategory.CouponEventCategory + " "
            + date.ToString("MMMM_dd", new CultureInfo("nb-NO")).ToUpper();

            if (iata.IsPresent())
            {
                data[AppCenterEventCategory.AirportEvent] = iata;
            }

            // A shop name becomes the key, with the event as its value.
            if (shop.IsPresent())
            {
                data[shop] = eventToTrack;
            }
            else
            {
                data[AppCenterEventCategory.CouponEvent] = eventToTrack;
            }

            // The same dictionary is sent twice, under the dated category and then under the plain
            // coupon category.
            TrackEvent(couponCategory, data, false);
            TrackEvent(AppCenterEventCategory.CouponEventCategory, data, false);
        }

        #endregion

        public static void TrackPage(string PageNameToTrack)
        {
            var data = ResetEventDictionary();
            data["Page"] = PageNameToTrack;
            TrackEvent("Pages", data);
        }

        public static void TrackPage(string PageNameToTrack, AppFeatureVersion featureEnabled)
        {
            var data = ResetEventDictionary();
            data["Page"] = PageNameToTrack;
            TrackEvent("Pages", data);
            // The second send goes to a category prefixed by the version letter, so VersionC gives
            // "C-Pages".
            TrackEvent(FeatureVersion(featureEnabled) + "-Pages", data);
        }

        public static void TrackScanningBoardingPassEvent(string eventCategory,
                                                     string eventToTrack,
                                                     string fromIata = null,
                                                     string toIata = null)
        {
            var data = ResetEventDictionary();

            if (fromIata.IsPresent())
            {
                data[AppCenterEventCategory.ScanningFromIata] = fromIata;
            }

            if (toIata.IsPresent())
            {
                data[AppCenterEventCategory.ScanningToIata] = toIata;
            }
            TrackUserEventCustomMeta(eventCategory, eventToTrack, data);
        }

        /// <summary>
        /// Writes the state and Event keys into the caller's dictionary, which stays changed after
        /// return, and does not add the screen-reader key that TrackEvent adds.
        /// </summary>
        public static void TrackKPIEvent(string eventCategory, string eventToTrack, Dictionary<string, string> metaData)
        {
            metaData["LocationEnabled"] = LocationService.LocationEnabled.ToString();
            metaData["UserLoggedIn"] = ProfileCore.UserLoggedIn.ToString();
            metaData["Event"] = eventToTrack;
            Analytics.TrackEvent($"KPI-{eventCategory}", metaData);
        }

        /// <summary>
        /// Same as TrackKPIEvent without the "KPI-" prefix; the category is used unchanged.
        /// </summary>
        public static void TrackUserEventCustomMeta(string eventCategory, string eventToTrack, Dictionary<string, string> metaData)
        {
            metaData["LocationEnabled"] = LocationService.LocationEnabled.ToString();
            metaData["UserLoggedIn"] = ProfileCore.UserLoggedIn.ToString();
            metaData["Event"] = eventToTrack;
            Analytics.TrackEvent(eventCategory, metaData);
        }

        /// <summary>
        /// Sets Event on the shared field and sends it, so any keys other methods placed there go
        /// out with this event.
        /// </summary>
        public static void TrackUserEvent(string eventCategory, string eventToTrack)
        {
            data["Event"] = eventToTrack;

            TrackEvent(eventCategory);
        }

        /// <summary>
        /// Central sender for most methods; when withMetaData is false the state keys are skipped
        /// and the dictionary is sent as it stands.
        /// </summary>
        static void TrackEvent(string eventCategory,
                               Dictionary<string, string> metaData = null,
                               bool withMetaData = true)
        {
            if (metaData != null)
            {
                // The caller's dictionary is sent in place of the shared field, which is renewed
                // after sending.
                data = metaData;
            }

            if (withMetaData)
            {
                // Resolving the device service or querying it may throw; any exception records
                // "Unknown" instead of stopping the send.
                try
                {
                    data["ScreenReaderActive"] = ContainerLocator.Container.Resolve<IDeviceService>().IsScreenReaderActive() ? "True" : "False";
                }
                catch (Exception)
                {
                    data["ScreenReaderActive"] = "Unknown";

                }
                data["LocationEnabled"] = LocationService.LocationEnabled.ToString();
                data["UserLoggedIn"] = ProfileCore.UserLoggedIn.ToString();
            }
            Analytics.TrackEvent(eventCategory, data);
            // Replacing rather than clearing the field leaves a dictionary passed in by a caller
            // intact.
            data = ResetEventDictionary();
        }

        /// <summary>
        /// Every fresh dictionary starts with the build label, formatted as v&lt;version&gt;
        /// (b&lt;build&gt;), and the current language.
        /// </summary>
        static Dictionary<string, string> ResetEventDictionary()
        {
            return new Dictionary<string, string>
            {
                {"AppBuildNumber", $"v{Settings.VersionString} (b{Settings.BuildString})" },
                {"Language", LanguageHelper.CurrentLanguage() }
            };
        }

        /// <summary>
        /// Buckets the hours from DateTime.Now until travelTime: 3.5 hours ahead gives "2-5", 30
        /// hours gives "24-48", a past time gives "&lt;0", and null gives an empty string.
        /// </summary>
        static string TimeBeforeTravel(DateTime? travelTime)
        {
            if (travelTime == null)
            {
                return string.Empty;
            }
            var timeSpan = travelTime.Value - DateTime.Now;

            var hours = timeSpan.TotalHours;

            if (hours < 0d)
            {
                return "<0";
            }

            if (hours >= 0 && hours < 2)
            {
                return "0-2";
            }

            if (hours >= 2 && hours < 5)
            {
                return "2-5";
            }

            if (hours >= 5 && hours < 12)
            {
                return "5-12";
            }

            if (hours >= 12 && hours < 24)
            {
                return "12-24";
            }

            if (hours >= 24 && hours < 48)
            {
                return "24-48";
            }

            if (hours >= 48)
            {
                return ">48";
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps the hour of travelTime to a one-hour label, ignoring minutes, so 14:35 gives
        /// "14:00-14:59"; null gives an empty string.
        /// </summary>
        static string WithinOurSlot(DateTime? travelTime)
        {
            if (travelTime == null)
            {
                return string.Empty;
            }

            if (travelTime.Value.Hour == 0)
            {
                return "00:00-00:59";
            }

            if (travelTime.Value.Hour == 1)
            {
                return "01:00-01:59";
            }

            if (travelTime.Value.Hour == 2)
            {
                return "02:00-02:59";
            }

            if (travelTime.Value.Hour == 3)
            {
                return "03:00-03:59";
            }

            if (travelTime.Value.Hour == 4)
            {
                return "04:00-04:59";
            }

            if (travelTime.Value.Hour == 5)
            {
                return "05:00-05:59";
            }

            if (travelTime.Value.Hour == 6)
            {
                return "06:00-06:59";
            }

            if (travelTime.Value.Hour == 7)
            {
                return "07:00-07:59";
            }

            if (travelTime.Value.Hour == 8)
            {
                return "08:00-08:59";
            }

            if (travelTime.Value.Hour == 9)
            {
                return "09:00-09:59";
            }

            if (travelTime.Value.Hour == 10)
            {
                return "10:00-10:59";
            }

            if (travelTime.Value.Hour == 11)
            {
                return "11:00-11:59";
            }

            if (travelTime.Value.Hour == 12)
            {
                return "12:00-12:59";
            }

            if (travelTime.Value.Hour == 13)
            {
                return "13:00-13:59";
            }

            if (travelTime.Value.Hour == 14)
            {
                return "14:00-14:59";
            }

            if (travelTime.Value.Hour == 15)
            {
                return "15:00-15:59";
            }

            if (travelTime.Value.Hour == 16)
            {
                return "16:00-16:59";
            }

            if (travelTime.Value.Hour == 17)
            {
                return "17:00-17:59";
            }

            if (travelTime.Value.Hour == 18)
            {
                return "18:00-18:59";
            }

            if (travelTime.Value.Hour == 19)
            {
                return "19:00-19:59";
            }

            if (travelTime.Value.Hour == 20)
            {
                return "20:00-20:59";
            }

            if (travelTime.Value.Hour == 21)
            {
                return "21:00-21:59";
            }

            if (travelTime.Value.Hour == 22)
            {
                return "22:00-22:59";
            }

            if (travelTime.Value.Hour == 23)
            {
                return "23:00-23:59";
            }

            return string.Empty;
        }
    }
}
