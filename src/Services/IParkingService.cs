/*
 * Parking booking calls: search an airport over a period, reserve or amend to get payment data,
 * then confirm, cancel, change or list bookings.
 */
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
	public interface IParkingService
	{
		Task<List<Parking>> FindParking(string iata, DateTime from, DateTime to, string promotionCode = null, string token = null);
		Task<ParkingPaymentData> ReserveParking(ReserveParkingDTO reserveParkingDTO);
		Task<ParkingPaymentData> AmendParking(string changeReference, ReserveParkingDTO cancelParkingDTO);
		Task<ConfirmedParking> ConfirmParking(ConfirmParkingDTO confirmParkingDTO);
		/// <summary>
		/// This is the second ConfirmParking overload; the compile-time type of the DTO selects it.
		/// </summary>
		Task<ConfirmedParking> ConfirmParking(ConfirmAeroParkingDTO confirmParkingDTO);
		Task<Booking> CancelParking(CancelParkingDTO cancelParkingDTO);
		Task<bool> ChangeParkingInformation(ChangeParkingDTO changeParkingDTO);
		/// <summary>
		/// Dates default to null, amount and skip default to -1, and reverseSort defaults to true.
		/// </summary>
		Task<List<Booking>> GetBookings(DateTime? after = default, DateTime? before = default, int amount = -1, int skip = -1, bool reverseSort = true);
		Task<List<Booking>> GetBookingsStartedBeforeFlight(DateTime before);
		Task<PostedBooking> PostBooking(PostBookingDTO postBookingDTO);
	}
}
