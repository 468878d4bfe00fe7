using IxdaLix.Host;
using Xunit;

namespace IxdaLix.Tests;

/// <summary>
/// What a user does on the text screen, for the tests.
/// </summary>
static class Ui
{
    /// <summary>
    /// Taps the first row holding the text (or the nth row after it).
    /// </summary>
    public static string Tap(AppStart app, string text, int nth = 0)
    {
        var screen = app.Screen.Render();
        var row = app.Screen.Find(text);
        Assert.True(row > 0, $"'{text}' is not on the screen:\n{screen}");
        return app.Screen.Execute($"tap {row + nth}");
    }
}
