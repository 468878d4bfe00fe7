/*
 * Plain data holder for one departure row; line code colours are kept as strings and no change
 * notifications are raised.
 */
namespace IxdaLix.ViewModels.Entur
{
    public class DepartureViewModel
    {
        public string IconName { get; set; }
        public string DepartureTime { get; set; }
        public string Label { get; set; }
        public string PublicCode { get; set; }
        public string PublicCodeBackColour { get; set; }
        public string PublicCodeTextColour { get; set; }
        public string FrontText { get; set; }
        public string ContractorName { get; set; }

    }
}
