/*
 * Supplies fixed strings grouped by feature: category, event and parameter names, going by the
 * member names. Every member is an expression-bodied static property that returns a string
 * literal. Because string literals are interned, every read gives back the same instance. The
 * class holds no state and needs no order of calls. Only the text matters, and it is
 * case-sensitive, so "GeoFence" and "Geofence" are different keys.
 */
using System.Runtime.CompilerServices;
using IxdaLix.Resources;

namespace IxdaLix.Constants;

/// <summary>
/// The members are properties, not const fields, so they can't be used as switch case labels,
/// constant patterns or attribute arguments. Turning one into a const would allow those uses, but
/// the literal would then be compiled into every calling assembly, so a later edit would need a
/// rebuild of each caller.
/// </summary>
public static class AppCenterEventCategory
{
    //AI
    public static string AIGeneralCategory => "AI_General";
    /// <summary>
    /// Category values in this group are "AI_" followed by a subject word, e.g. "AI_Book". The
    /// recommendation values below use only the subject word ("Book"), so the two groups never
    /// share a string.
    /// </summary>
    public static string AIBookCategory => "AI_Book";
    public static string AIMovieCategory => "AI_Movie";
    public static string AIActivityCategory => "AI_Activity";
    public static string AIRestaurantCategory => "AI_Restaurant";
    public static string AIFactCategory => "AI_Fact";

    //AI General
    public static string AIGeneralBookRecommendations => "Book";
    public static string AIGeneralMovieRecommendations => "Movie";
    public static string AIGeneralActivityRecommendations => "Activity";
    public static string AIGeneralRestaurantRecommendations => "Restaurant";
    public static string AIGeneralFactRecommendations => "Fact";
    public static string AIGeneralInterestingEvent => "Interesting";
    /// <summary>
    /// These give "Yes" and "No", not boolean text. bool.ToString() returns "True" or "False", so
    /// it never equals either value, unlike the parking login pair further down.
    /// </summary>
    public static string AIGeneralYes => "Yes";
    public static string AIGeneralNo => "No";

    //Baggage
    public static string BaggageEventCategory => "Baggage_Info";
    public static string BaggageEvent => "BaggageEvent";
    public static string OpenedBaggageEvent => "OpenedBaggage";
    /// <summary>
    /// "ReadMore_Baggage" has the same ReadMore_ prefix as "ReadMore_Tips". The travel-information
    /// group uses a bare "ReadMore" with no suffix.
    /// </summary>
    public static string ReadMoreBaggageInfo => "ReadMore_Baggage";

    //LostLuggage
    public static string LostLuggageCategory => "Lost_Luggage";
    public static string LostLuggage => "LostLuggage";
    /// <summary>
    /// "LostLuggage_SelectedAirline" and "SelectedAirline" (the next two properties) differ only by
    /// the prefix. Using one where the other is expected gives a different key.
    /// </summary>
    public static string LostLuggageOpened => "LostLuggage_Opened";
    public static string LostLuggageSelectedAirline => "LostLuggage_SelectedAirline";
    public static string LostLuggageAirline => "SelectedAirline";
    public static string LostLuggageEmailContact => "Email_Contact";
    public static string LostLuggagePhoneContact => "Phone_Contact";
    public static string LostLuggageWebContact => "Web_Contact";

    //Common params
    public static string IataEventParam => "Iata";
    /// <summary>
    /// Parameter names here are shared across groups, not tied to one category. "Iata" (the
    /// property above) is the same text as the "Iata" attribute name in the feature constants.
    /// </summary>
    public static string UserLoggedInParam => "UserLoggedIn";
    public static string FromPageEvent => "FromPage";
    public static string AirportEvent => "Airport";
    public static string ScrollingEvent => "Scrolled";
    /// <summary>
    /// "Scrolled" and "ScrolledToBottom" are separate keys; neither is built from the other here.
    /// </summary>
    public static string ScrolledToBottomEvent => "ScrolledToBottom";

    //Coupon
    public static string CouponEventCategory => "Coupon";
    /// <summary>
    /// The value is "GeneralEvents", not the word "Coupon". Only the category string above carries
    /// "Coupon".
    /// </summary>
    public static string CouponEvent => "GeneralEvents";
    public static string CouponOpenedEvent => "OpenedCoupon";
    public static string CouponsOpenedEvent => "OpenedCoupons";
    public static string CouponActivateEvent => "ActivateCoupon";
    public static string CouponActivatedOpenedEvent => "ActivatedOpened";

    //TripPlanner
    public static string TripPlannerSearchEventNameFC => "FlightCard";
    /// <summary>
    /// TripPlannerSearchEventNameFC returns "FlightCard", which is the same text as
    /// FlightCardCategory. A string comparison can't tell which property produced it.
    /// </summary>
    public static string TripPlannerSearchEventName => "OnAirport";
    /// <summary>
    /// Together with "OnAirport" above and "Neither" below, these form four distinct location keys.
    /// </summary>
    public static string TripPlannerSearchEventFromAirport => "FromAirport";
    public static string TripPlannerSearchEventToAirport => "ToAirport";
    public static string TripPlannerSearchEventNeither => "Neither";

    //FacilitiesCategory
    public static string FacilitiesEventCategory => "Facilities";
    /// <summary>
    /// The facility sub-categories all end in "_Facilities", e.g. "Shopping_Facilities". They share
    /// no text with the bare "Facilities" category above.
    /// </summary>
    public static string ShoppingFacilitiesEventCategory => "Shopping_Facilities";
    public static string FoodDrinksFacilitiesEventCategory => "FoodDrinks_Facilities";
    public static string FavouriteFacilitiesEventCategory => "Favourite_Facilities";

    //Facility
    public static string OpenedFacilitiesEvent => "OpenedFacilities";
    public static string SelectedFacilityEvent => "SelectedFacility";
    public static string FilterEvent => "Filter";
    public static string RemoveAllFilterEvent => "RemoveAllFilter";
    public static string AddFilterEvent => "AddFilter";
    public static string RemoveFilterEvent => "RemoveFilter";
    public static string OpenedFilterEvent => "OpenedFilter";
    public static string FacilityEvent => "FacilityEvent";
    public static string AddedFavouriteFacility => "AddedFavourite";
    /// <summary>
    /// The add, remove and opened favourite keys all start with "FacilityName_" and differ only by
    /// the suffix "_Add", "_Rmv" or "_Opened".
    /// </summary>
    public static string FavouriteAddFacilityName => "FacilityName_Add";
    public static string RemovedFavouriteFacility => "RemovedFavourite";
    public static string FavouriteRmvFacilityName => "FacilityName_Rmv";

    //FavoriteFacility
    public static string FavouriteOpenedFacilityEvent => "OpenedFacility";
    public static string FavouriteOpenedFacilityName => "FacilityName_Opened";

    //FlightCard
    public static string FlightCardCategory => "FlightCard";
    public static string FlightCardTraficToOther => "FlightCard_TrafficToOther";
    /// <summary>
    /// Unlike most keys in this class, these two values contain a space ("Follow flight", "Remove
    /// flight"). Any exact match must keep the space.
    /// </summary>
    public static string FlightCardFollow => "Follow flight";
    public static string FlightCardRemove => "Remove flight";

    //FlightSearch
    public static string FlightSearchEventCategory => "FlightSearch";
    public static string FlightSearchSearchEvent => "SearchEvent";
    public static string FlightSearchEventSearchTermParam => "SearchTerm";
    /// <summary>
    /// "FollowSearched" is returned by both this property and FollowSearchedSearchEvent below, so
    /// the two can't be told apart by value.
    /// </summary>
    public static string FlightSearchEventFollowSearchedParam => "FollowSearched";
    public static string SearchingFlightSearchEvent => "SearchingFlight";
    public static string FollowSearchedSearchEvent => "FollowSearched";
    public static string OpenedFlightSearchEvent => "OpenedFlightSearch";

    //ReturnTransfer
    public static string ReturnTransferEventCategory => "ReturnTransfer";
    /// <summary>
    /// ReturnOrTransferReturnTransferEvent and ReturnOrTransferEvent both return
    /// "ReturnOrTransferFlight".
    /// </summary>
    public static string ReturnOrTransferReturnTransferEvent => "ReturnOrTransferFlight";
    public static string ReturnTransferEvent => "ReturnFlight";
    public static string ReturnAddedReturnEvent => "ReturnAddReturn";
    /// <summary>
    /// The value is "ReturnAddCancel", not "ReturnCancelReturn"; only the value text counts.
    /// </summary>
    public static string ReturnCancelReturnEvent => "ReturnAddCancel";
    public static string ReturnSearchEvent => "ReturnFlightSearch";
    public static string ReturnOrTransferEvent => "ReturnOrTransferFlight";
    public static string TransferCancelEvent => "TransferAddCancel";
    public static string TransferAddedTransferEvent => "TransferAddTransfer";
    public static string TransferAddedReturnEvent => "TransferAddReturn";
    public static string TransferSearchTransferEvent => "TransferSearchTransfer";
    public static string TransferSearchReturnEvent => "TransferSearchReturn";

    // FlightSearch Error and info - del 2
    public static string UnableToFollowFlight => "UnableToFollow";
    public static string AlreadyFollowingFlight => "AlreadyFollowing";

    //Geofence
    public static string GeofenceEventCategory => "GeoFence";
    /// <summary>
    /// "GeoFence" here has an upper-case F, while the notifications group uses "Geofence". Under
    /// ordinal comparison they are different strings.
    /// </summary>
    public static string EnterRegionGeofenceEvent => "EnterRegion";
    public static string OpenedAppGeofenceEvent => "OpenedApp";

    //MyTavels
    public static string MyTravelsCategory => "MyTravels";
    /// <summary>
    /// These are property names, not events. Together with the "MyTravels" category they describe a
    /// trip with fields such as "HourSlot" and "FlightNumber".
    /// </summary>
    public static string TimeBeforeTravelEventProp => "TimeBeforeTravel";
    public static string DirectionEventProp => "Direction";
    public static string NumbersOfFlightsEventProp => "NumbersOfFlights";
    public static string FlightNumberEventProp => "FlightNumber";
    public static string HourSlotEventProp => "HourSlot";
    public static string FlightShortEventProp => "FlightShort";
    public static string FlightLongEventProp => "FlightLong";

    //Notifications	
    public static string NotificationsEventCategory => "Notifications";
    public static string FlightNotificationEvent => "Flight";
    public static string GeofenceNotificationEvent => "Geofence";
    public static string NoneNotificationEvent => "None";

    //Parking
    public static string ParkingEventCategoryOSLPostFix => "OSL";
    /// <summary>
    /// Only the suffix text ("OSL", "Main", "Rest") is held here. No category string is joined with
    /// these values in this class, so the combined form depends on the caller.
    /// </summary>
    public static string ParkingEventCategoryMainPostFix => "Main";
    public static string ParkingEventCategoryRestPostFix => "Rest";

    //parkingbooking
    public static string BookParkingEventCategory => "Parking_Booking";
    /// <summary>
    /// The find-parking keys all begin with "FindParkingPage" and add a suffix after an underscore,
    /// e.g. "FindParkingPage_NoResult".
    /// </summary>
    public static string FindNewParkingEvent => "FindParkingPage";
    public static string FindNewSearcedParkingEvent => "FindParkingPage_Searched";
    public static string FindNewNoResultParkingEvent => "FindParkingPage_NoResult";
    public static string FindNewWrongResultParkingEvent => "FindParkingPage_WrongResult";
    public static string FindNewSelectedParkingEvent => "FindParkingPage_Selected";
    public static string ExtrasParkingEvent => "ExtrasParkingPage";
    public static string ExtrasAddParkingEvent => "ExtrasParkingPage_Add";
    public static string ExtrasRmvParkingEvent => "ExtrasParkingPage_Rmv";
    public static string UserInfoParkingEvent => "UserInfoParkingPage";
    public static string UserInfoParkingChangeCardEvent => "UserInfoParking_ChangeCreditCard";
    public static string ParkingResumeReceiptToNets => "ParkingResume_ToNets";
    public static string ParkingResumeReceiptNetsFailed => "ParkingResume_NetsFailed";
    public static string ParkingResumeReceiptReserveFailed => "ParkingResume_ReserveFailed";
    /// <summary>
    /// ParkingResumeReceiptReceipt returns "ParkingReceipt_Summary", while
    /// ParkingResumeReceiptSummary returns "ParkingResume_Summary". They differ only in the prefix
    /// before the underscore.
    /// </summary>
    public static string ParkingResumeReceiptReceipt => "ParkingReceipt_Summary";
    public static string ParkingResumeReceiptGeneralError => "ParkingResumeReceipt_GeneralError";
    public static string ParkingResumeReceiptSummary => "ParkingResume_Summary";
    /// <summary>
    /// "NetsPageParking" is distinct from the EV-charging "NetsPage" value further down.
    /// </summary>
    public static string NetsNewParkning => "NetsPageParking";

    //Parkingbooking Edit
    public static string ParkingChangeBookingCategory => "Parking_ChangeBooking";
    public static string ParkingChangeUserInfoCategory => "Parking_ChangeUserInfo";
    /// <summary>
    /// The four change-user-info states share the "ChangeUserInfo" prefix and end in Opened,
    /// Canceled, Changed or Failed.
    /// </summary>
    public static string ParkingChangeUserInfoOpened => "ChangeUserInfoOpened";
    public static string ParkingChangeUserInfoCanceled => "ChangeUserInfoCanceled";
    public static string ParkingChangeUserInfoChanged => "ChangeUserInfoChanged";
    public static string ParkingChangeUserInfoFailed => "ChangeUserInfoFailed";

    //ParkingResume
    public static string BookCancelParkingEventCategory => "Parking_BookVsCancel";
    public static string BookCancelParkingBookedEvent => "BookParking";
    public static string BookCancelParkingCanceledEvent => "CancelParking";

    //ParkingResumeSearch
    public static string FindParkingBookingEventCategory => "Parking_FindBooking";
    public static string FindParkingBookingParam => "FindParkingBooking";
    /// <summary>
    /// The exact text is "Sucsess". Code that matches it must use this spelling, not the dictionary
    /// spelling.
    /// </summary>
    public static string FindParkingBookingSucsessParam => "Sucsess";
    public static string FindParkingBookingFailedParam => "Failed";

    //ParkingLoggedIn
    public static string ParkingLoggedInUsers => "Parking_LoggedInUsers";
    public static string ParkingUserClickedlLogIn => "UserClickedlLogIn";
    public static string ParkingFindParkingPageLoggedInEventName => "FindParkingPage_LoggedInOrNot";
    public static string ParkingUserInfoParkingPageLoggedInEventName => "UserInfoParkingPage_LoggedInOrNot";
    public static string ParkingParkingResumeLoggedInEventName => "ParkingResume_LoggedInOrNot";
    public static string ParkingParkingReceiptLoggedInEventName => "ParkingReceipt_LoggedInOrNot";
    /// <summary>
    /// These two values equal bool.ToString() output. For example, true.ToString() ==
    /// ParkingUserIsLoggedInEvent and false.ToString() == ParkingUserNotLoggedInEvent, so a login
    /// flag can be turned into either value without a lookup.
    /// </summary>
    public static string ParkingUserIsLoggedInEvent => "True";
    public static string ParkingUserNotLoggedInEvent => "False";

    //ParkingModify
    public static string ModifyParkingBookingEventCategory => "Parking_ModifyBooking";
    /// <summary>
    /// "Started" has no parking prefix. It relies on its category value for context.
    /// </summary>
    public static string StartedModifyParkingBookingEvent => "Started";        
    public static string FindNewParkingModifyParkingBookingEvent => "FindNewParking";
    public static string ModifiedTimeBeforeEvent => "ModifiedTimeBefore";

    //ParkingCancelBooking
    public static string CancelParkingEvent => "CancelParkingEvent";
    /// <summary>
    /// CancelParkingEvent and CanceledParkingEvent differ by only two letters ("Cancel" against
    /// "Canceled").
    /// </summary>
    public static string CanceledParkingEvent => "CanceledParkingEvent";
    public static string CanceledFailedParkingEvent => "CanceledFailedParkingEvent";

    //ParkingBuyCategory
    public static string ParkingProductCategory => "Parking_ParkingProduct";
    /// <summary>
    /// Both product keys start with "ParkingProduct_", the same as the part after "Parking_" in the
    /// category above.
    /// </summary>
    public static string ParkingProductSelectedEvent => "ParkingProduct_Selected";
    public static string ParkingProductPurchasedEvent => "ParkingProduct_Purchased";

    //TimeBringParking
    public static string TimeBeforeParkingCategory => "Parking_TimeBefore";
    public static string TimeBeforeParkingEvent => "TimeBeforeParking";

    //ElectricCharging
    public static string EvChargingCategory => "EvCharging";
    public static string EvChargingIntroEvent => "EvChargingIntroPage";
    /// <summary>
    /// The value joins an intro-page prefix and an action with a colon, not an underscore.
    /// </summary>
    public static string ChecekdBoxEvent => "EvChargingIntro:CheckedBox"; //Checked the terms and conditions box for ElectricCharging

    public static string EvChargingEvent => "EvChargingPage";
    /// <summary>
    /// The value contains a space ("ChargerID entered"), unlike the page keys around it.
    /// </summary>
    public static string ChargerIDEnteredEvent => "ChargerID entered";
    /// <summary>
    /// The value ends in a colon with no trailing space. Appending a connector name directly gives
    /// text like "Charger connector selected:X".
    /// </summary>
    public static string ConnectorSelectedEvent => "Charger connector selected:"; //Charger connector selected: Type2 / ChadeMO / CCS Type1

    public static string StartChargingEvent => "StartChargingPage";
    public static string ChangeCreditCardEvent => "ChangeCreditCard";
    public static string RegisterTransactionEvent => "RegisterTransaction";
    public static string EvToNetsPageEvent => "NetsPage";
    /// <summary>
    /// These error keys use a "prefix:reason" form. Splitting at the colon yields the reason part,
    /// e.g. "HasEmailError".
    /// </summary>
    public static string RegisterTransationHasEmailErrorEvent => "RegisterTransation:HasEmailError";
    public static string RegisterTransationHasTermsErrorEvent => "RegisterTransation:HasTermsError";
    public static string RegisterTransactionNotPluggedInEvent => "RegisterTransaction:NotPluggedIn";
    public static string RegisterTransactionRegisterTransactionFailedEvent => "RegisterTransaction:RegisterTransactionFailed";

    public static string ChargingStartedEvent => "Charging started";
    /// <summary>
    /// Both of these begin with the full text of ChargingStartedEvent followed by ": ". A
    /// StartsWith check on "Charging started" therefore matches all three values.
    /// </summary>
    public static string ChargingStartedSuccessEvent => "Charging started: Success";
    public static string ChargingStartedFailedEvent => "Charging started: Failed";

    //ScannerView
    public static string ScanBoardingPassEventCategory => "ScanningBoardingOrBagTagPass";
    /// <summary>
    /// The scanner states (opened, bag tag, boarding pass, failed, aborted, declined) are separate
    /// keys under one category.
    /// </summary>
    public static string ScannerViewOpened => "ScannerViewOpened";
    public static string ScannedBagTag => "ScannedBagTag";
    public static string ScannedBoardingPass => "ScannedBoardingPass";
    public static string ScanningFailed => "ScanningFailed";
    public static string ScanningAborted => "ScanningAborted";
    public static string ScanningDeclined => "ScanningDeclined";

    /// <summary>
    /// "ScanningFromIata" and "ScanningToIata" are paired keys, different from the shared "Iata"
    /// parameter above.
    /// </summary>
    public static string ScanningFromIata => "ScanningFromIata";
    public static string ScanningToIata => "ScanningToIata";

    /// <summary>
    /// These four share the "ScanningBoardingPass_" prefix. Found/NotFound and Parsed/NotParsed are
    /// two separate pairs.
    /// </summary>
    public static string ScanningBoardingPass_FlightFound => "ScanningBoardingPass_FlightFound";
    public static string ScanningBoardingPass_FlightNotFound => "ScanningBoardingPass_FlightNotFound";
    public static string ScanningBoardingPass_FlightParsed => "ScanningBoardingPass_FlightParsed";
    public static string ScanningBoardingPass_FlightNotParsed => "ScanningBoardingPass_FlightNotParsed";

    //Sharing
    public static string SharingTravelEventCategory => "SharingTravel";
    /// <summary>
    /// The sharing keys have no category prefix. For example, "MissingNumber" only gets meaning
    /// from "SharingTravel".
    /// </summary>
    public static string SharingTravelInit => "SharingStarted";
    public static string SharingTravelMissingFlight => "MissingFlight";
    public static string SharingTravelMissingNumber => "MissingNumber";
    public static string SharingTravelSMSComposeError => "SMSComposeError";
    public static string SharingTravelStoppedError => "StoppedError";
    public static string SharingTravelToSmsClient => "ToSmsClient";

    //Tips
    public static string TipsEventCategory => "Tips";
    /// <summary>
    /// "TipsEvent" mirrors "BaggageEvent" and "FacilityEvent" in form, and "OpenedTips" mirrors
    /// "OpenedBaggage".
    /// </summary>
    public static string TipsEvent => "TipsEvent";
    public static string OpenedTipsEvent => "OpenedTips";
    public static string ReadMoreTips => "ReadMore_Tips";

    //TravelInfo : impt
    public static string TravelInfoEventCategory => "TRAVEL_INFORMATION";
    /// <summary>
    /// The category "TRAVEL_INFORMATION" is the only fully upper-case category. The values
    /// "Opened", "Event" and "ReadMore" carry no feature prefix.
    /// </summary>
    public static string OpenedTravelInfoEvent => "Opened";
    public static string TravelEvent => "Event";
    public static string ReadMoreTravel => "ReadMore";
}
