namespace IxdaLix.Services.Enums
{
	/// <summary>
	/// Members are numbered 0 upward. Nan is last and means no specific mode.
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// Travel by Bus
		/// </summary>
		Bus,

		/// <summary>
		/// Travel by Coach
		/// </summary>
		Coach,

		/// <summary>
		/// On Foot
		/// </summary>
		Foot,

		/// <summary>
		/// Travel by train
		/// </summary>
		Rail,

		/// <summary>
		/// Travel by metro (underground train)
		/// </summary>
		Metro,

		/// <summary>
		/// Travel by tram
		/// </summary>
		Tram,

		/// <summary>
		/// Travel by airplane
		/// </summary>
		Air,

		/// <summary>
		/// Travel by boat
		/// </summary>
		Water,

		/// <summary>
		/// Travel by aerial lift
		/// </summary>
		Cableway,

		/// <summary>
		/// Travel by lift
		/// </summary>
		Lift,

		/// <summary>
		/// Travel by funicular
		/// </summary>
		Funicular,

		/// <summary>
		/// Travel by Transit
		/// </summary>
		Transit,

		/// <summary>
		/// No specific travel service
		/// </summary>
		Nan
	}
}
