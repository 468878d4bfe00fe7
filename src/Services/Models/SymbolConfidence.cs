/*
 * Three confidence levels, ordered from Certain (0) to Uncertain (2).
 */
namespace IxdaLix.Services.Models
{
	public enum SymbolConfidence
	{
		Certain,
		SomewhatCertain, 
		Uncertain
	}
}
