using CommunityToolkit.Mvvm.ComponentModel;
using IxdaLix.Services;
using Prism.Navigation;

namespace IxdaLix.Pages.Base
{
    /// <summary>
    /// Base of the profile edit pages: adds the loading state they show while the profile is
    /// fetched or saved.
    /// </summary>
    public partial class ProfileBasePageModel : BaseContentPageModel
    {
        [ObservableProperty]
        bool _isLoading;

        public ProfileBasePageModel(INavigationService navigationService, IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
        }
    }
}
