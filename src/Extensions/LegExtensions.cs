using IxdaLix.Constants;
using IxdaLix.Services.Enums;
using IxdaLix.Services.Models;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// The icon file for a leg or line by its transport mode; modes with no icon give an empty
    /// string, which shows no image.
    /// </summary>
    public static class LegExtensions
    {
        public static string GetTransportIcon(this Leg leg)
        {
            return leg.Mode.GetTransportIcon();
        }

        public static string GetTransportIcon(this Mode mode)
        {
            switch (mode)
            {
                case Mode.Bus:
                case Mode.Coach:
                    return ImageName.Bus;
                case Mode.Rail:
                    return ImageName.Train;
                case Mode.Metro:
                    return ImageName.Metro;
                case Mode.Tram:
                    return ImageName.Tram;
                case Mode.Water:
                    return ImageName.Ferry;
                case Mode.Air:
                    return ImageName.AirPlane;
                case Mode.Foot:
                    return ImageName.Walk;
                default:
                    return string.Empty;
            }
        }
    }
}
