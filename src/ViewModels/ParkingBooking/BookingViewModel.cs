namespace IxdaLix.ViewModels.ParkingBooking
{
    /// <summary>
    /// A parking booking as my parkings shows it.
    /// </summary>
    public class BookingViewModel
    {
    }
}
