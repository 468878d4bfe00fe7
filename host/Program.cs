using IxdaLix.Host;

// The host example: `dotnet run --project host [-- --api URL] [-- --data FILE]`, then commands on
// standard input (tap N, type N TEXT, pick N VALUE, back, tab N, answer TEXT, refresh N, link URL,
// network on|off, wait S, quit).
string api = null, data = null;
for (var i = 0; i < args.Length - 1; i++)
{
    if (args[i] == "--api") api = args[i + 1];
    if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
}

using var app = AppStart.Start(api, data);
app.Screen.Run(Console.In, Console.Out);
