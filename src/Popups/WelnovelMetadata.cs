using IxdaLix.Enums;
using IxdaLix.Services.Models;

namespace IxdaLix.Popups;

public class WelnovelMetadata
{
    /// <summary>
    /// May be null. A new request without Travel shows the general error.
    /// </summary>
    public TravelMetaData? Travel { get; set; }

    public SuggestionType SuggestionType { get; set; }

}
