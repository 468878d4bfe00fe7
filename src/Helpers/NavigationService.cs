/*
 * Wraps an injected Prism navigation service to expose awaitable backward navigation.
 */
using Prism.Navigation;

namespace IxdaLix.Helpers;

public class NavigationService(INavigationService nav)
{
    private INavigationService _nav { get; } = nav;

    public async Task GoBack()
    {
        await _nav.GoBackAsync();
    }
}
