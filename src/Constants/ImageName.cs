/*
 * Maps interface concepts to image file names on one static class. Every member except the last is
 * a compile-time const string. The last member is read from a static member of
 * Resources.Strings.Strings when the class is first initialised. Several names share one file, for
 * example Alert, Confirmed and Error all give "alert.png", so changing one value splits them
 * apart.
 */
namespace IxdaLix.Constants
{
    public static class ImageName
    {
        /// <summary>
        /// These are const, so callers compile the literal into their own code. After editing a
        /// value, every assembly that reads it must be rebuilt before it sees the new name.
        /// </summary>
        public const string About = "about_app.png";
        public const string Alert = "alert.png";
        public const string Assistance = "assistance.png";
        public const string Bot = "bot.png";
        public const string CalendarIcon = "calendar.png";
        public const string CalendarIconBlack = "calendar_icon_black.png";
        public const string Clock = "clock.png";
        public const string Close = "close.png";
        /// <summary>
        /// Some values begin with an upper-case letter, such as "Kvitt_garbage.png", "Plug.png",
        /// "Minus.png" and "Pluss.png". Where file lookup is case-sensitive, the text must match
        /// the file name exactly.
        /// </summary>
        public const string ContextMenuDelete = "Kvitt_garbage.png";
        public const string Confirmation = "Bekreftelse.png";
        public const string Confirmed = "alert.png";
        public const string Chevron = "arrow_right.png";
        public const string Check = "check.png";
        /// <summary>
        /// Del gives "upload.png" while Delete gives "trash.png". The two names point at different
        /// images.
        /// </summary>
        public const string Del = "upload.png";
        public const string Delete = "trash.png";
        public const string Departure = "departure.png";
        public const string DotsProgress = "dotsprogress.png";
        public const string DownArrow = "down_arrow.png";
        public const string Error = "alert.png";
        public const string EvPlug = "Plug.png";
        public const string Flights = "flights.png";
        public const string FoodDrinks = "resturant.png";
        public const string Heart = "heart.png";
        public const string Home = "home.png";
        public const string Hotel = "hotel.png";
        public const string InfoCircle = "info.png";
        public const string Information = "information.png";
        public const string LenkeUt = "link_out.png";
        public const string Luggage = "luggage.png";
        public const string Mail = "mail.png";
        public const string Minus = "Minus.png";
        public const string Parking = "parking.png";
        public const string Phone = "phone.png";
        /// <summary>
        /// PinIcon and Poi both give "positioning.png".
        /// </summary>
        public const string PinIcon = "positioning.png";
        public const string Plane = "plane.png";
        public const string Plus = "Pluss.png";
        public const string Poi = "positioning.png";
        public const string Profile = "person.png";
        public const string PublicTransport = "bustrain.png";
        public const string Scheme = "scheme.png";
        public const string SearchIcon = "search.png";
        public const string Security = "security.png";
        public const string Shopping = "shopping.png";
        public const string Star = "star.png";
        public const string Ticket = "ticket.png";
        public const string Tower = "tower.png";
        public const string UpDownArrow = "updown.png";
        public const string Warning = "warning.png";
        public const string WarningTrianlge = "warningtrianlge.png";
        public const string Web = "web.png";
        /// <summary>
        /// AirPlane ("airplane.png") and Plane ("plane.png") are separate files.
        /// </summary>
        public const string AirPlane = "airplane.png";
        public const string Bus = "bus.png";
        public const string Ferry = "ferry.png";
        public const string Metro = "metro.png";
        public const string Train = "train.png";
        public const string Tram = "tram.png";
        public const string Walk = "walk.png";
        /// <summary>
        /// Daytime variants carry a "_day" suffix, e.g. "rainshowers_day.png". Plain forms such as
        /// "rain.png" have no suffix.
        /// </summary>
        public const string Weather_ClearSky = "clearsky_day.png";
        public const string Weather_Cloudy = "cloudy.png";
        public const string Weather_FairDay = "fair_day.png";
        public const string Weather_HeavyRain = "heavyrain.png";
        public const string Weather_Rain = "rain.png";
        public const string Weather_RainAndThunder = "rainandthunder.png";
        public const string Weather_RainShowersDay = "rainshowers_day.png";
        public const string Weather_Sleet = "sleet.png";
        public const string Weather_SleetShowersDay = "sleetshowers_day.png";
        public const string Weather_Snow = "snow.png";
        public const string Weather_SnowShowersDay = "snowshowers_day.png";
        /// <summary>
        /// Several block images reuse files named above: assistance, hotel, warning, info,
        /// restaurant and bus/train. PreOrderBlock and StorePreOrderBlock share "clickcollect.png".
        /// </summary>
        public const string AssisitanseBlock = "assistance.png";
        public const string BaggageInfoBlock = "luggage_block.png";
        public const string CouponBlock = "gift.png";
        public const string HotelBlock = "hotel.png";
        public const string ImportantBlock = "warning.png";
        public const string InformationBlock = "info.png";
        public const string MatDrikkeBlock = "resturant.png";
        public const string ParkeringBlock = "parking_block.png";
        public const string PreOrderBlock = "clickcollect.png";
        public const string ShoppingBlock = "shoppingtrolley.png";
        public const string StorePreOrderBlock = "clickcollect.png";
        public const string TaxFreeBlock = "Taxfree_block";
        public const string TilFraBlock = "bustrain.png";
        public const string TipsBlock = "bulb.png";
        public const string WebCameraBlock = "survellancecamera.png";
        public const string AmEx = "amex.png";
        public const string Maestro = "maestro.png";
        public const string MasterCard = "mastercard.png";
        public const string Visa = "visa.png";
        /// <summary>
        /// The profile entries reuse "person.png" (also used by Profile) and "parking.png" (also
        /// used by Parking).
        /// </summary>
        public const string ProfileSummary = "personcircle.png";
        public const string ProfileMyProfile = "person.png";
        public const string ProfileMyParking = "parking.png";
        public const string iOSContextDestructiveIcon = "Fjern.png";
        /// <summary>
        /// This is static readonly rather than const because its value comes from a property at run
        /// time. It is read once during type initialisation and kept from then on, so it can't be
        /// used in switch labels or attribute arguments.
        /// </summary>
        public static readonly string iOSContextShareIcon = Resources.Strings.Strings.ShareService_ShareIcon;
    }
}
