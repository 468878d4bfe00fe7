/*
 * Calls a parking REST API to search for parking, reserve, amend, confirm and cancel it, update
 * its details, and list or post bookings. Every URL is built from one base address, and most
 * requests carry the user's current language. Requests go through helpers inherited from
 * BaseRestService with _parkingTimeOut, except PostBooking, which passes 7. Most methods catch
 * exceptions and return null, so callers treat null as a failed call. Some failures come back
 * instead as an object with an ErrorMessage from the localized strings. ChangeParkingInformation
 * catches nothing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxdaLix.Exceptions;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;

namespace IxdaLix.Services;

public class ParkingService : BaseRestService, IParkingService
{
    
    private const string baseUrl = "https://api.parking.example/commercial-parking-api/v1";
    /// <summary>
    /// Set as ReturnUrl on every reserve and amend request before posting.
    /// </summary>
    private const string paymentReturnUrl = "https://i-am-coming-back-from-parking-payment.com";

    private readonly int _parkingTimeOut = 20;
    /// <summary>
    /// Default only; the constructor replaces it with LanguageHelper.CurrentLanguage(), so the
    /// language is fixed for the life of the instance.
    /// </summary>
    private readonly string _lang = "no";
    
    public ParkingService()
    {
        _lang = LanguageHelper.CurrentLanguage();
    }
    
    /// <summary>
    /// From and to are formatted as yyyy-MM-ddTHH:mm; the escaped colon keeps a literal ':'
    /// whatever the culture, so 14:30 appears as T14:30. The promotionCode and accessToken
    /// parameters are added only when present, and any failure returns null.
    /// </summary>
    public async Task<List<Parking>?> FindParking(string iata, DateTime from, DateTime to, string? promotionCode = null, string? token = null)
    {
        try
        {
            var tokenParam = token.IsPresent() ? $"&accessToken={token}" : string.Empty;
            var promoCodeParam = promotionCode.IsPresent() ? $"&promotionCode={promotionCode}" : string.Empty;

            var url = $"{baseUrl}/parking?language={_lang}&from={from:yyyy-MM-ddTHH\\:mm}&to={to:yyyy-MM-ddTHH\\:mm}&iata={iata}{promoCodeParam}{tokenParam}";

            var parkings = await GetJsonAsync<List<Parking>>(url, null, false, _parkingTimeOut);
            return parkings;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes the language and return URL into the caller's DTO itself before posting. A
    /// NotAllowedException becomes a result whose ErrorMessage is the not-allowed text; any other
    /// failure returns null.
    /// </summary>
    public async Task<ParkingPaymentData?> ReserveParking(ReserveParkingDTO reserveParkingDTO)
    {
        try
        {
            reserveParkingDTO.Language = _lang;
            reserveParkingDTO.ReturnUrl = paymentReturnUrl;

            var data = await PostDataAsync<ParkingPaymentData>($"{baseUrl}/parking", reserveParkingDTO, null, false, false, _parkingTimeOut);

            return data;

        }
        catch (NotAllowedException ex)
        {
            return new ParkingPaymentData { ErrorMessage = Strings.ParkingResumeReceiptPage_NotAllowed };
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// Same handling as ReserveParking, but posts to the amend path with changeReference placed in
    /// the URL.
    /// </summary>
    public async Task<ParkingPaymentData?> AmendParking(string changeReference, ReserveParkingDTO amendParkingDTO)
    {
        try
        {
            amendParkingDTO.Language = _lang;
            amendParkingDTO.ReturnUrl = paymentReturnUrl;

            var data = await PostDataAsync<ParkingPaymentData>($"{baseUrl}/parking/amend/{changeReference}", amendParkingDTO, null, false, false, _parkingTimeOut);

            return data;

        }
        catch (NotAllowedException ex)
        {
            return new ParkingPaymentData { ErrorMessage = Strings.ParkingResumeReceiptPage_NotAllowed };
        }
        catch (Exception ex)
        {
            return null;
        }
    }
    
    /// <summary>
    /// Sends the confirmation as a PUT, leaving null properties out of the JSON. HTTP 424 (Failed
    /// Dependency) is turned into a result carrying the payment-error text before
    /// EnsureSuccessStatusCode runs. Other non-success statuses throw, and every exception here
    /// ends in null.
    /// </summary>
    public async Task<ConfirmedParking?> ConfirmParking(ConfirmParkingDTO confirmParkingDTO)
    {
        try
        {
            using var client = await GetChangerClient_WithCustomTimeout(baseAddress:null, false, _parkingTimeOut);
            var json = JsonConvert.SerializeObject(confirmParkingDTO, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            var response = await client.PutAsync($"{baseUrl}/parking", new StringContent(json, Encoding.UTF8, "application/json"));

            if (response.StatusCode == HttpStatusCode.FailedDependency) {
                return new ConfirmedParking { ErrorMessage = Strings.ParkingResumeReceiptPage_ErrorPayment };
            }

            response.EnsureSuccessStatusCode();
            return await Deserialize<ConfirmedParking>(response);
        }
        catch (Exception ex) when (ex is not RestException and not DataNotFoundException and not NoInternetException)
        {
            return null;
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    // Aero
    public async Task<ConfirmedParking?> ConfirmParking(ConfirmAeroParkingDTO confirmParkingDTO)
    {
        // Same request, JSON settings and status handling as the other ConfirmParking overload;
        // only the serialized DTO type differs, and both send to the same PUT address.
        try
        {
            using var client = await GetChangerClient_WithCustomTimeout(baseAddress: null, false, _parkingTimeOut);
            var json = JsonConvert.SerializeObject(confirmParkingDTO, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            var response = await client.PutAsync($"{baseUrl}/parking", new StringContent(json, Encoding.UTF8, "application/json"));

            if (response.StatusCode == HttpStatusCode.FailedDependency)
            {
                return new ConfirmedParking { ErrorMessage = Strings.ParkingResumeReceiptPage_ErrorPayment };
            }

            response.EnsureSuccessStatusCode();
            return await Deserialize<ConfirmedParking>(response);
        }
        catch (Exception ex) when (ex is not RestException and not DataNotFoundException and not NoInternetException)
        {
            return null;
        }
        catch (Exception ex)
        {
            return null;
        }
    }
    
    public async Task<Booking?> CancelParking(CancelParkingDTO cancelParkingDTO)
    {
        try
        {
            // Passes true for the helper flag where search, reserve and amend pass false; any
            // failure returns null.
            var data = await PostDataAsync<Booking>($"{baseUrl}/parking/cancel", cancelParkingDTO, null, true, false, _parkingTimeOut);
            return data;
        }
        catch (Exception ex)
        {
            return null;
        }
    }  
    
    public async Task<bool> ChangeParkingInformation(ChangeParkingDTO changeParkingDTO)
    {
        // Returns the helper's result directly with no catch, so exceptions reach the caller.
        return await PutDataAsync($"{baseUrl}/parking/update", changeParkingDTO, null, true, _parkingTimeOut);
    }

    /// <summary>
    /// Picks one of four URL shapes depending on which of after and before are given. pageAmount is
    /// added only when amount is above zero and pageSkip only when skip is zero or more, so the -1
    /// defaults leave paging out. With amount 10, skip 0 and no dates, the query is
    /// ?language={_lang}&amp;reverseSort=True&amp;pageAmount=10&amp;pageSkip=0. Failures are
    /// reported through AppCenterCrashReport and return null.
    /// </summary>
    public async Task<List<Booking>?> GetBookings(DateTime? after = null, DateTime? before = null, int amount = -1, int skip = -1, bool reverseSort = true)
    {
        try
        {
            var amountString = amount > 0 ? $"&pageAmount={amount}" : string.Empty;
            var skipString = skip >= 0 ? $"&pageSkip={skip}" : string.Empty;
            var url = string.Empty;
            
            if (after != null && before != null)
            {
                url = $"{baseUrl}/booking/external-bookings?after={after:yyyy-MM-ddTHH\\:mm}&before={before:yyyy-MM-ddTHH\\:mm}&language={_lang}&reverseSort={reverseSort}{amountString}{skipString}";
            }
            else if (after != null && before == null)
            {
                url = $"{baseUrl}/booking/external-bookings?after={after:yyyy-MM-ddTHH\\:mm}&language={_lang}&reverseSort={reverseSort}{amountString}{skipString}";
            }
            else if (after == null && before != null)
            {
                url = $"{baseUrl}/booking/external-bookings?before={before:yyyy-MM-ddTHH\\:mm}&language={_lang}&reverseSort={reverseSort}{amountString}{skipString}";
            }
            else
            {
                url = $"{baseUrl}/booking/external-bookings?language={_lang}&reverseSort={reverseSort}{amountString}{skipString}";
            }

            var bookings = await GetJsonAsync<List<Booking>>(url, null, true, _parkingTimeOut);
            return bookings;
        }
        catch (Exception ex)
        {
            this.AppCenterCrashReport(nameof(GetBookings), ex, null);
            return null;
        }
    }

    public async Task<List<Booking>?> GetBookingsStartedBeforeFlight(DateTime before)
    {
        try
        {
            var bookins = await GetBookings(before: before);

            // Keeps only bookings whose Status, trimmed and upper-cased, is "C", so " c " also
            // matches. A null list from GetBookings stays null.
            return bookins?.Where(p => p.Status.Trim().ToUpper().Equals("C")).ToList();
        }
        catch (Exception ex)
        {
            return null;
        }
    }
    
    public async Task<PostedBooking?> PostBooking(PostBookingDTO postBookingDTO)
    {
        try
        {
            // Uses a 7-second timeout instead of _parkingTimeOut; any failure returns null.
            return await PostDataAsync<PostedBooking?>($"{baseUrl}/booking/external-booking", postBookingDTO, null, true, false, 7);
        }
        catch (Exception ex)
        {
            return null;
        }
    }
}
