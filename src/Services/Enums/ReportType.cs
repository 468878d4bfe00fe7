/*
 * Two report kinds: General, value 0, and Incident, value 1.
 */
namespace IxdaLix.Services.Enums
{
	public enum ReportType
	{
		General,
		Incident
	}
}
