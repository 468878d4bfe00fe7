/*
 * Displays an SMS-sent confirmation: Initialize reads a title and two paragraphs from a navigation
 * parameter into bindable properties, and the close command returns to the navigation root. The
 * text appears only after Initialize runs with that parameter.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Navigation;


namespace IxdaLix.Pages
{
    public partial class AssistantSmsReturnPageModel : BaseContentPageModel
    {
        public AssistantSmsReturnPageModel(INavigationService navigationService, IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            var smsSentText = parameters.GetValue<SmsSentText>(Constants.NavParamKey.SmsSentTextDTO);

            // Without the parameter, Title and both paragraphs keep whatever values they already
            // had.
            if(smsSentText != null)
            {
                Title = smsSentText.Title;
                FirstParagraph = smsSentText.P1;
                SecondParagraph = smsSentText.P2;
            }
        }
        public override void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);
        }

        #region Observables
        /// <summary>
        /// The toolkit generates a public FirstParagraph property that raises change notifications,
        /// which the page binds to.
        /// </summary>
        [ObservableProperty]
        string firstParagraph;

        [ObservableProperty]
        string secondParagraph;

        #endregion

        #region Commands

        /// <summary>
        /// The toolkit exposes this method as a ClosePageCommand for the page to bind.
        /// </summary>
        [RelayCommand]
        private async Task ClosePage()
        {
            // This returns to the root, not just the previous page.
            await _navigationService.GoBackToRootAsync();
        }

        #endregion
    }
}
