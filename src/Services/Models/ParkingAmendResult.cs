/*
 * Holds the terminal URL returned for a parking amendment.
 */
namespace IxdaLix.Services.Models
{
    public class ParkingAmendResult
    {
        public string TerminalURL { get; set; }
    }
}
