/*
 * Upper-case tag kinds, read and written by Newtonsoft through TagTypeEnumConverter, with OTHER as
 * the last member.
 */
using Newtonsoft.Json;

namespace IxdaLix.Services.Models
{
    [JsonConverter(typeof(TagTypeEnumConverter))]
    public enum TagType
	{
        OFFER,
        TRAVEL_TIPS,
        PARKING,
        PRE_ORDER,
        INFO_MESSAGE,
        BAGGAGE_INFO,
        COUPON,
        TRAVEL_INFO,
        HOTELS,
        OTHER
	}
}
