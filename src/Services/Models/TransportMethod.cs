/*
 * Two transport methods: Walk (0) and Bus (1).
 */
namespace IxdaLix.Services.Models
{
	public enum TransportMethod
	{
	    Walk,
	    Bus
	}
}
