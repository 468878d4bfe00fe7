/*
 * Adds a departure date, held as a string, to the shared flight identity.
 */
namespace IxdaLix.Services.Models
{
    public class DepartureFlight : Flight
    {
        public string DepartureDate { get; set; }
    }
}
