/*
 * Bundles a device registration token, application and language with the flight the push
 * registration concerns.
 */
namespace IxdaLix.Services.Models
{
    public class FlightPushDTO
    {
        public string RegistrationToken { get; set; }

        public string Application { get; set; }

        public string Language { get; set; }

        public Flight Flight { get; set; }
    }
}
