/*
 * Base flight record with an id and airport code; the arrival and departure subclasses each add a
 * date string.
 */
namespace IxdaLix.Services.Models
{
    public class Flight
    {
       public string Id { get; set; }

       public string AirportIata { get; set; }
    }
}
