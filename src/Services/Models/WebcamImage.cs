/*
 * Holds one webcam picture's raw bytes and its last-update time as text, both set at construction.
 */
namespace IxdaLix.Services.Models
{
    public class WebcamImage
    {
        public byte[] Bytes { get; set; }

        public string LastUpdateStr { get; set; }

        public WebcamImage(byte[] bytes, string lastUpdate)
        {
            Bytes = bytes;
            LastUpdateStr = lastUpdate;
        }
    }
}
