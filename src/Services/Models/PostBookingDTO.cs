/*
 * Identifies a booking by airport code, reference and email.
 */
namespace IxdaLix.Services.Models
{
    public class PostBookingDTO
    {
        public string Iata { get; set; }

        public string BookingReferanse { get; set; }

        public string Email { get; set; }
    }
}
