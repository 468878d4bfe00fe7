using IxdaLix.Services.Enums;

namespace IxdaLix.Services.Models
{
	/// <summary>
	/// A public transport line as the journey planner gives it in legs and estimated calls.
	/// </summary>
	public class Line
	{
		public string PublicCode { get; set; }
		public Mode TransportMode { get; set; }
		public Presentation Presentation { get; set; }
		public Authority Authority { get; set; }
	}

	public class Authority
	{
		public string Name { get; set; }
	}

	/// <summary>
	/// The line's colours as hex without '#', e.g. "E60000".
	/// </summary>
	public class Presentation
	{
		public string Colour { get; set; }
		public string TextColour { get; set; }
	}
}
