/*
 * Carries the values of a parking confirmation: access and API keys, booking reference, creation
 * text, car park, hash and status, plus flags for amendments and confirmations without payment.
 */
namespace IxdaLix.Services.Models
{
    public class ConfirmAeroParkingDTO
    {
        public string AccessToken { get; set; }

        public string ApiKey { get; set; }

        public string Reference { get; set; }

        public string Created { get; set; }

        public string CarPark { get; set; }

        public string Hash { get; set; }

        public string Status { get; set; }

        public bool ConfirmIsAmend { get; set; }

        public bool NoMoneyTaken { get; set; }
    }
}
