namespace IxdaLix.Enums
{
	public enum ChevronDirection
	{
	  /// <summary>
	  /// Each direction carries a number in hexadecimal; Up is exactly negative Down, and Right is
	  /// zero.
	  /// </summary>
	  Down = 0x5A,
	  Left = 0xB4,
	  Right = 0x00,
	  Up = -0x5A
	}
}
