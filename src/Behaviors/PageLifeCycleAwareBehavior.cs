/*
 * Passes a page's Appearing and Disappearing events to IPageLifecycleAware, implemented by the
 * page and/or its view model, through Prism's MvvmHelpers. The handlers are added after the base
 * attach has set AssociatedObject and are removed again on detach.
 */
using System;
using IxdaLix.Services;
using Microsoft.Maui.Controls;
using Prism.Common;

namespace IxdaLix.Behaviors
{
    public class PageLifeCycleAwareBehavior : BehaviorBase<Page>
    {
        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Appearing += OnAppearing;
            bindable.Disappearing += OnDisappearing;
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.Appearing -= OnAppearing;
            bindable.Disappearing -= OnDisappearing;
        }

        void OnAppearing(object sender, EventArgs e)
        {
            // The argument is the runtime type name of the page raising Appearing, e.g.
            // "LoginPage" for a page of that class.
            MvvmHelpers.InvokeViewAndViewModelAction<IPageLifecycleAware>(AssociatedObject,
                (aware) => aware.PageAppearing(sender.GetType().Name));
        }

        void OnDisappearing(object sender, EventArgs e)
        {
            MvvmHelpers.InvokeViewAndViewModelAction<IPageLifecycleAware>(AssociatedObject, (aware) => aware.PageDisappearing());
        }
    }
}
