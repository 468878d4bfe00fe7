/*
 * Keeps the app's persisted settings and caches in MAUI Preferences. Simple values are stored
 * natively. Objects and lists are serialized to JSON with Newtonsoft through AddOrUpdateObject and
 * read back through the GetObjectOrDefault overloads. Each getter deserializes afresh, so a
 * returned object or list is a new instance, and edits persist only when the value is assigned
 * back through the setter. The nested classes each wrap one key holding a list of strings that can
 * be read, appended to and cleared.
 */
using System;
using System.Collections.Generic;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels;
using IxdaLix.ViewModels.Entur;
using IxdaLix.ViewModels.ParkingBooking;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace IxdaLix.Helpers
{
    public static class Settings
    {
        /// <summary>
        /// Each constant is the storage key for one setting; changing a key's text leaves data
        /// saved under the old text unread, so existing installs lose that value.
        /// </summary>
        const string AccessTokenExpiresKey = "access_token_expires";
        const string AirportFacilitiesKey = "AirportFacilities_Key";
        const string AirportTipsKey = "Tips_Key";
        const string AppBuildKey = "AppBuild_Key";
        const string AppVersionKey = "AppVersion_Key";
        const string AskForRatingKey = "AskForRatingKey";
        const string BaggageHandlersKey = "BaggageHandlers_Key";
        const string CodeVerifierKey = "CodeVerifier_key";
        const string CookieRefreshedKey = "CookieRefreshed_key";
        const string FavouriteAirportsKey = "favouriteairports_key";
        const string FlightFromLinkKey = "FlightFromLink_key";
        const string FlightsKey = "flights_key";
        const string ForecastKey = "forecastlist_key";
        const string LastLoggedInKey = "lastloggedin_key";
        const string LastUsedStationsEnTurKey = "lastusedstationsentur_key";
        const string LocalFlightsKey = "localflights_key";
        const string NewEvStatusProfileKey = "NewStatusProfile_key";
        const string NewParkingStatusProfileKey = "NewParkingStatusProfile_key";
        const string OldParkingKey = "OldParking_Key";
        const string PositionKey = "position_key";
        const string PrevAskedBooksKey = "PrevAskedBooks_Key";
        const string PrevAskedBooksFullTextKey = "PrevAskedBooks_FullText_Key";
        const string PrevAskedMoviesKey = "PrevAskedMovies_Key";
        const string PrevAskedMoviesFullTextKey = "PrevAskedMovies_FullText_Key";
        const string PrevAskedFactsKey = "PrevAskedFacts_Key";
        const string PrevAskedActivitiesKey = "PrevAskedActivities_Key";
        const string PrevAskedRestaurantsKey = "PrevAskedRestaurants_Key";
        const string PrevAskedRestaurantsFullTextKey = "PrevAskedRestaurants_FullText_Key";
        const string PushTokenKey = "push_token_key";
        const string RefreshTokenExpiresKey = "refresh_token_expires";        
        const string SavedEnturTravelsKey = "SavedEnturTravels_key";
        const string ShowShouldDialogKey = "ShowShouldDialog_key";
        const string ShowingShouldDialogKey = "ShowingShouldDialog";
        const string TravelTipsKey = "TravelTips_Key";
        const string UserSelectedAirportKey = "UserSelectedAirport_Key";
        const string WeatherKey = "weatherlist_key";

        /// <summary>
        /// The default is an empty JSON array, so a caller that deserializes Flights before
        /// anything is stored gets an empty collection.
        /// </summary>
        static readonly string FlightsDefault = "[]";

        /// <summary>
        /// Both token expiry properties default to DateTime.UtcNow when never stored, so an unset
        /// expiry reads as the moment of the read.
        /// </summary>
        public static DateTime AccessTokenExpires
        {
            get => Preferences.Get(AccessTokenExpiresKey, DateTime.UtcNow);
            set => Preferences.Set(AccessTokenExpiresKey, value);
        }

        /// <summary>
        /// The null-coalescing fallback covers two cases: the key was never written, or the stored
        /// text is the JSON literal null, which is what assigning null through the setter stores.
        /// </summary>
        public static List<CachedFacilities> AirportFacilities
        {
            get => GetObjectOrDefault<List<CachedFacilities>>(AirportFacilitiesKey) ?? new List<CachedFacilities>();
            set => AddOrUpdateObject(AirportFacilitiesKey, value);
        }

        public static List<CachedAirportOffers> AirportTips
        {
            get => GetObjectOrDefault<List<CachedAirportOffers>>(AirportTipsKey) ?? new List<CachedAirportOffers>();
            set => AddOrUpdateObject(AirportTipsKey, value);
        }

        /// <summary>
        /// Nullable, so a missing key reads as null; the number still passes through JSON, so 3 is
        /// stored as the text 3.
        /// </summary>
        public static int? AskForRating
        {
            get => GetObjectOrDefault<int?>(AskForRatingKey);
            set => AddOrUpdateObject(AskForRatingKey, value);
        }

        public static List<CachedBaggageHandler> BaggageHandlers
        {
            get => GetObjectOrDefault<List<CachedBaggageHandler>>(BaggageHandlersKey) ?? new List<CachedBaggageHandler>();
            set => AddOrUpdateObject(BaggageHandlersKey, value);
        }

        /// <summary>
        /// The running package's build string wins; only when AppInfo throws does the getter fall
        /// back to the value last written through the setter, or null if nothing was written.
        /// </summary>
        public static string BuildString
        {
            get
            {
                try
                {
                    return AppInfo.BuildString;
                }
                catch (Exception)
                {
                    return Preferences.Get(AppBuildKey, null);
                }
            }
            set => Preferences.Set(AppBuildKey, value);
        }

        public static string CodeVerifier
        {
            get => Preferences.Get(CodeVerifierKey, string.Empty);
            set => Preferences.Set(CodeVerifierKey, value);
        }

        public static string CookieRefreshed
        {
            get => Preferences.Get(CookieRefreshedKey, string.Empty);
            set => Preferences.Set(CookieRefreshedKey, value);
        }

        /// <summary>
        /// No fallback list is supplied here, so this returns null until something has been stored.
        /// </summary>
        public static List<AlrevelAirport> FavouriteAirports
        {
            get => GetObjectOrDefault<List<AlrevelAirport>>(FavouriteAirportsKey);
            set => AddOrUpdateObject(FavouriteAirportsKey, value);
        }

        /// <summary>
        /// Kept as raw text with no JSON handling; callers do their own parsing and serializing.
        /// </summary>
        public static string Flights
        {
            get => Preferences.Get(FlightsKey, FlightsDefault);
            set => Preferences.Set(FlightsKey, value);
        }

        /// <summary>
        /// FlightFromLink and Position default to null, so callers can tell unset from empty text;
        /// CodeVerifier, CookieRefreshed, LastLoggedIn and PushToken default to empty text instead.
        /// </summary>
        public static string FlightFromLink
        {
            get => Preferences.Get(FlightFromLinkKey, null);
            set => Preferences.Set(FlightFromLinkKey, value);
        }

        public static List<ForecastItem> Forecast
        {
            get => GetObjectOrDefault<List<ForecastItem>>(ForecastKey) ?? new List<ForecastItem>();
            set => AddOrUpdateObject(ForecastKey, value);
        }

        public static string LastLoggedIn
        {
            get => Preferences.Get(LastLoggedInKey, string.Empty);
            set => Preferences.Set(LastLoggedInKey, value);
        }

        /// <summary>
        /// The default list is returned only when the key is absent; stored JSON null still comes
        /// back as null.
        /// </summary>
        public static List<StopViewModel> LastUsedStationsEnTur
        {
            get => GetObjectOrDefault(LastUsedStationsEnTurKey, new List<StopViewModel>());
            set => AddOrUpdateObject(LastUsedStationsEnTurKey, value);
        }
        
        public static List<FollowedFlightTravel> LocalFlights
        {
            get => GetObjectOrDefault(LocalFlightsKey, new List<FollowedFlightTravel>());
            set => AddOrUpdateObject(LocalFlightsKey, value);
        }

        /// <summary>
        /// Stored natively as booleans and read as false when never set.
        /// </summary>
        public static bool NewEvStatusProfile
        {
            get => Preferences.Get(NewEvStatusProfileKey, false);
            set => Preferences.Set(NewEvStatusProfileKey, value);
        }

        public static bool NewParkingStatusProfile
        {
            get => Preferences.Get(NewParkingStatusProfileKey, false);
            set => Preferences.Set(NewParkingStatusProfileKey, value);
        }

        /// <summary>
        /// The cast gives the generic overload its type argument; the result is null when nothing
        /// is stored.
        /// </summary>
        public static BookingViewModel OldParking
        {
            get => GetObjectOrDefault(OldParkingKey, (BookingViewModel)null);
            set => AddOrUpdateObject(OldParkingKey, value);
        }

        public static string Position
        {
            get => Preferences.Get(PositionKey, null);
            set => Preferences.Set(PositionKey, value);
        }

        public static string PushToken
        {
            get => Preferences.Get(PushTokenKey, string.Empty);
            set => Preferences.Set(PushTokenKey, value);
        }

        public static DateTime RefreshTokenExpires
        {
            get => Preferences.Get(RefreshTokenExpiresKey, DateTime.UtcNow);
            set => Preferences.Set(RefreshTokenExpiresKey, value);
        }

        public static List<PublicTransportTripViewModel> SavedEnturTravels
        {
            get => GetObjectOrDefault(SavedEnturTravelsKey, new List<PublicTransportTripViewModel>());
            set => AddOrUpdateObject(SavedEnturTravelsKey, value);
        }

        /// <summary>
        /// A boolean under its own key, independent of the build number kept by ShowShouldDialog.
        /// </summary>
        public static bool ShowingShouldDialog
        {
            get => Preferences.Get(ShowingShouldDialogKey, false);
            set => Preferences.Set(ShowingShouldDialogKey, value);
        }

        public static List<CachedTravelOffers> TravelTips
        {
            get => GetObjectOrDefault<List<CachedTravelOffers>>(TravelTipsKey) ?? new List<CachedTravelOffers>();
            set => AddOrUpdateObject(TravelTipsKey, value);
        }

        /// <summary>
        /// Null until an airport has been stored; changes to the returned object are lost unless it
        /// is assigned back.
        /// </summary>
        public static AlrevelAirport UserSelectedAirport
        {
            get => GetObjectOrDefault<AlrevelAirport>(UserSelectedAirportKey);
            set => AddOrUpdateObject(UserSelectedAirportKey, value);
        }

        public static List<WeatherItem> Weather
        {
            get => GetObjectOrDefault<List<WeatherItem>>(WeatherKey) ?? new List<WeatherItem>();
            set => AddOrUpdateObject(WeatherKey, value);
        }

        /// <summary>
        /// Same fallback as BuildString: AppInfo first, and the stored value only when AppInfo
        /// throws.
        /// </summary>
        public static string VersionString
        {
            get
            {
                try
                {
                    return AppInfo.VersionString;
                }
                catch (Exception)
                {
                    return Preferences.Get(AppVersionKey, null);
                }
            }
            set => Preferences.Set(AppVersionKey, value);
        }

        /// <summary>
        /// Preferences.Get with a null default returns null for a missing key, which marks "use the
        /// default"; malformed stored JSON makes JsonConvert throw, and the exception reaches the
        /// property caller.
        /// </summary>
        static T GetObjectOrDefault<T>(string key)
        {
            var resultSerialized = Preferences.Get(key, null);
            return resultSerialized == null ? default : JsonConvert.DeserializeObject<T>(resultSerialized);
        }

        /// <summary>
        /// The caller chooses the value returned for a missing key; that default is not written to
        /// storage.
        /// </summary>
        static T GetObjectOrDefault<T>(string key, T defaultValue)
        {
            var resultSerialized = Preferences.Get(key, null);
            return resultSerialized == null ? defaultValue : JsonConvert.DeserializeObject<T>(resultSerialized);
        }

        /// <summary>
        /// Replaces any earlier value with the object's JSON; null is stored as the text null, so
        /// the key stays present.
        /// </summary>
        static void AddOrUpdateObject(string key, object obj)
        {
            Preferences.Set(key, JsonConvert.SerializeObject(obj));
        }

        /// <summary>
        /// Holds a JSON list of strings under one key, read, appended to and cleared through static
        /// methods.
        /// </summary>
        public static class PrevAskedBooks
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedBooksKey) ?? new List<string>();
            }

            /// <summary>
            /// Read-modify-write: loads the whole list, appends, and stores the whole list again.
            /// Duplicates are kept in insertion order, so Add("a") twice stores ["a","a"].
            /// </summary>
            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedBooksKey, list);
            }

            /// <summary>
            /// Writes an empty list instead of removing the key, so a later Get deserializes to an
            /// empty list.
            /// </summary>
            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedBooksKey, new List<string>());
            }
        }

        /// <summary>
        /// The full-text list has its own key, so adding here leaves PrevAskedBooks unchanged, and
        /// the reverse.
        /// </summary>
        public static class PrevAskedBooksFullText
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedBooksFullTextKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedBooksFullTextKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedBooksFullTextKey, new List<string>());
            }
        }

        /// <summary>
        /// Same Get, Add and Clear pattern, on the movies key.
        /// </summary>
        public static class PrevAskedMovies
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedMoviesKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedMoviesKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedMoviesKey, new List<string>());
            }
        }

        /// <summary>
        /// Separate storage from PrevAskedMovies; the two lists change independently.
        /// </summary>
        public static class PrevAskedMoviesFullText
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedMoviesFullTextKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedMoviesFullTextKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedMoviesFullTextKey, new List<string>());
            }
        }

        /// <summary>
        /// Same read-append-write pattern, keyed by PrevAskedRestaurantsKey.
        /// </summary>
        public static class PrevAskedRestaurants
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedRestaurantsKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedRestaurantsKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedRestaurantsKey, new List<string>());
            }
        }

        /// <summary>
        /// Independent of PrevAskedRestaurants even though the two names pair up.
        /// </summary>
        public static class PrevAskedRestaurantsFullText
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedRestaurantsFullTextKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedRestaurantsFullTextKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedRestaurantsFullTextKey, new List<string>());
            }
        }

        /// <summary>
        /// Same pattern on the activities key; Clear leaves an empty list stored.
        /// </summary>
        public static class PrevAskedActivities
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedActivitiesKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedActivitiesKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedActivitiesKey, new List<string>());
            }
        }

        /// <summary>
        /// Same pattern on the facts key; Add appends without checking for duplicates.
        /// </summary>
        public static class PrevAskedFacts
        {
            public static List<string> Get()
            {
                return GetObjectOrDefault<List<string>>(PrevAskedFactsKey) ?? new List<string>();
            }

            public static void Add(string value)
            {
                var list = Get();
                list.Add(value);
                AddOrUpdateObject(PrevAskedFactsKey, list);
            }

            public static void Clear()
            {
                AddOrUpdateObject(PrevAskedFactsKey, new List<string>());
            }
        }


        /// <summary>
        /// When a new build is available, we want to make the new version
        /// act as a new install, and show the user the should dialog again
        /// </summary>
        public static class ShowShouldDialog
        {
            /// <summary>
            /// The stored value 0, which is also the default, means no build handled yet, so any
            /// nonzero build makes Get return true. For example, stored 41 with build "42" gives
            /// true; after Set(42) it gives false until the build changes.
            /// </summary>
            public static bool Get()
            {
                var lastHandledBuild = Preferences.Get(key: ShowShouldDialogKey, 0);
                // BuildString must be integer text: Convert.ToInt32 turns null into 0 and throws
                // FormatException on text such as "1.2".
                var currentBuild = Convert.ToInt32(BuildString);
                return lastHandledBuild != currentBuild;
            }

            /// <summary>
            /// Callers pass the current numeric build to mark it handled; it is stored as an int to
            /// match the int default that Get reads.
            /// </summary>
            public static void Set(int value) => Preferences.Set(ShowShouldDialogKey, value);
        }
    }
}
