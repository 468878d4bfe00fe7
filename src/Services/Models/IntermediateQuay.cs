namespace IxdaLix.Services.Models
{
	/// <summary>
	/// A stop a leg passes between its from and to place.
	/// </summary>
	public class IntermediateQuay
	{
		public string Name { get; set; }
		public float Latitude { get; set; }
		public float Longitude { get; set; }
	}
}
