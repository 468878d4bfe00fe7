namespace IxdaLix.Services.Models
{
    /// <summary>
    /// One flight leg asked for by its id.
    /// </summary>
    public class FormattedLegFlightItem : FormattedFlightItem
    {
    }
}
