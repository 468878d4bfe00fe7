/*
 * Hooks for a page appearing, which receives the page name, and for a page disappearing.
 */
namespace IxdaLix.Services
{
	public interface IPageLifecycleAware
	{
		void PageDisappearing();

		void PageAppearing(string pageName);
	}
}
