// Small working replacement for the remote servers the IxdaLix app calls (airport operator, parking
// operator, sign-in, payment, MET Norway weather, the internet check): the standalone start.
// `dotnet run --project stubs/Server [-- --urls http://127.0.0.1:5080] [--data FILE]`
namespace IxdaLix.Stubs.Server;

public static class Program
{
    public static Task Main(string[] args) => StubServer.RunAsync(args);
}
