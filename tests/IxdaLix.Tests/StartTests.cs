using IxdaLix.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxdaLix.Tests;

public class StartTests
{
    [Fact]
    public void AppStartsOnTheTabbedRoot()
    {
        using var app = AppStart.Start();

        var screen = app.Screen.Render();

        Assert.Contains("TabbedRootPage", screen);
    }
}
