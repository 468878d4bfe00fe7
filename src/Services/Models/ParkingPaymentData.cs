/*
 * Holds a payment terminal URL and transaction id, plus an error message field.
 */
namespace IxdaLix.Services.Models
{
    public class ParkingPaymentData
    {
        public string TerminalUrl { get; set; }

        public string TransactionId { get; set; }

        public string ErrorMessage { get; set; }
    }
}
