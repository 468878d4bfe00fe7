/*
 * Pairs an access token with the payment transaction id to confirm.
 */
namespace IxdaLix.Services.Models
{
    public class ConfirmParkingDTO
    {
        public string AccessToken { get; set; }

        public string TransactionId { get; set; }
    }
}
