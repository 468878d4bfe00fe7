/*
 * Adds an arrival date, held as a string, to the shared flight identity.
 */
namespace IxdaLix.Services.Models
{
    public class ArrivalFlight : Flight
    {
        public string ArrivalDate { get; set; }
    }
}
