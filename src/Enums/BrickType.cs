/*
 * Names the kinds of brick the app can show, with Unknown as the last member.
 */
namespace IxdaLix.Enums
{
	public enum BrickType
	{
	    WebCamera,
	    Tips,
	    Shopping,
	    FoodDrinks,
	    EnTur,
	    Parking,
	    PreOrder,
	    Store,
	    Map,
	    Assistant,
	    StorePreOrder,
	    UrgentInformation,
	    BaggageInfo,
	    LostLuggage,
	    Coupon,
	    Information,
	    Hotel,
	    Unknown
	}
}
