/*
 * Holds two map styling definitions as JSON text in the Google Maps styler format. Each rule
 * selects features by featureType and, optionally, elementType, then applies its list of stylers.
 */
namespace IxdaLix.Styles
{
    public static class GoogleMapsStyle
    {
        /// <summary>
        /// Two rules: one colour for all geometry, then a different colour for transit geometry.
        /// </summary>
        public static readonly string CustomStyle = "[{\"elementType\":\"geometry\",\"stylers\":[{\"color\":\"#242f3e\"}]},{\"featureType\":\"transit\",\"elementType\":\"geometry\",\"stylers\":[{\"color\":\"#2f3948\"}]}]";
        /// <summary>
        /// Hides business points of interest and park label text, keeps transit and stations
        /// visible with simplified lines, and recolours man-made landscape and water.
        /// </summary>
        public static readonly string TrafficStyle = "[{\"featureType\":\"landscape.man_made\",\"stylers\":[{\"color\":\"#e0e2e2\"}]},{\"featureType\":\"poi.business\",\"stylers\":[{\"visibility\":\"off\"}]},{\"featureType\":\"poi.park\",\"elementType\":\"labels.text\",\"stylers\":[{\"visibility\":\"off\"}]},{\"featureType\":\"transit\",\"stylers\":[{\"visibility\":\"on\"}]},{\"featureType\":\"transit.line\",\"stylers\":[{\"visibility\":\"simplified\"}]},{\"featureType\":\"transit.station\",\"stylers\":[{\"visibility\":\"on\"}]},{\"featureType\":\"water\",\"elementType\":\"geometry.fill\",\"stylers\":[{\"color\":\"#59c2ee\"}]},{\"featureType\":\"water\",\"elementType\":\"labels.text.fill\",\"stylers\":[{\"saturation\":10},{\"lightness\":-5}]}]";
    }
}
