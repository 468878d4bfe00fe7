/*
 * Carries replacement customer and vehicle details for an existing parking booking, picked by Guid
 * and airport code, along with a language.
 */
namespace IxdaLix.Services.Models
{
    public class ChangeParkingDTO
    {
        public string Iata { get; set; }

        public string Language { get; set; }

        public string Guid { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string VehicleRegistrationNumber { get; set; }

        public string MembershipNumber { get; set; }

        public string PhoneNumber { get; set; }
    }
}
