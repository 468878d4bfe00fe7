// In IxdaLix.Services: IHotelService names Hotel without any using.
namespace IxdaLix.Services
{
    /// <summary>
    /// A hotel at or near an airport.
    /// </summary>
    public class Hotel
    {
        public string Name { get; set; }

        public string Iata { get; set; }

        public string Description { get; set; }

        public string Address { get; set; }

        public string ImageUrl { get; set; }

        public string Url { get; set; }
    }
}
