/*
 * Single server error text, and a wrapper holding an array of them for validation failures.
 */
namespace IxdaLix.Services.Models
{
    public class ServerErrorMessage
    {
        public string Message { get; set; }
    }

    public class ValidationErrorMessage
    {
        public ServerErrorMessage[] ValidationErrorMessages { get; set; }
    }
}
