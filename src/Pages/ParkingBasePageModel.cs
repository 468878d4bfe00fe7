/*
 * Page model that adds a bindable expiry string to the base content page model.
 */
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using Prism.Navigation;

namespace IxdaLix.Pages
{
    public partial class ParkingBasePageModel : BaseContentPageModel
    {
        /// <summary>
        /// The toolkit generates a public ParkingExpires property with change notification, which
        /// is why the class is partial.
        /// </summary>
        [ObservableProperty]
        string _parkingExpires;

        /// <summary>
        /// Only forwards both services to the base.
        /// </summary>
        public ParkingBasePageModel(
            INavigationService navigationService,
            IOptimizelyService optimizelyService) :
            base(navigationService, optimizelyService)
        {
        }
    }
}
