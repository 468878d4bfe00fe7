using System.Windows.Input;
using IxdaLix.Behaviors;
using IxdaLix.Converters;
using Microsoft.Maui.Controls;

namespace IxdaLix.Pages.Base
{
    /// <summary>
    /// Base of the app's pages: draws the page's own navigation bar (back button, title, close
    /// button), the error line under it and an overlay over the content, and reports appearing and
    /// disappearing to the page model through PageLifeCycleAwareBehavior.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
        public static readonly BindableProperty NavigationTitleProperty =
            BindableProperty.Create(nameof(NavigationTitle), typeof(string), typeof(BaseContentPage));

        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(BaseContentPage));

        public static readonly BindableProperty ShowBackButtonProperty =
            BindableProperty.Create(nameof(ShowBackButton), typeof(bool), typeof(BaseContentPage), false);

        public static readonly BindableProperty ShowCloseButtonProperty =
            BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(BaseContentPage), false);

        public static readonly BindableProperty CloseCommandProperty =
            BindableProperty.Create(nameof(CloseCommand), typeof(ICommand), typeof(BaseContentPage));

        public static readonly BindableProperty ShowNavBarProperty =
            BindableProperty.Create(nameof(ShowNavBar), typeof(bool), typeof(BaseContentPage), true);

        public static readonly BindableProperty ShowTopOverlayProperty =
            BindableProperty.Create(nameof(ShowTopOverlay), typeof(bool), typeof(BaseContentPage), false);

        public string NavigationTitle
        {
            get => (string)GetValue(NavigationTitleProperty);
            set => SetValue(NavigationTitleProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public bool ShowBackButton
        {
            get => (bool)GetValue(ShowBackButtonProperty);
            set => SetValue(ShowBackButtonProperty, value);
        }

        public bool ShowCloseButton
        {
            get => (bool)GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }

        public ICommand CloseCommand
        {
            get => (ICommand)GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        public bool ShowNavBar
        {
            get => (bool)GetValue(ShowNavBarProperty);
            set => SetValue(ShowNavBarProperty, value);
        }

        public bool ShowTopOverlay
        {
            get => (bool)GetValue(ShowTopOverlayProperty);
            set => SetValue(ShowTopOverlayProperty, value);
        }

        public BaseContentPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Behaviors.Add(new PageLifeCycleAwareBehavior());
            ControlTemplate = new ControlTemplate(CreateFrame);
        }

        /// <summary>
        /// The back button runs the page's close command, which may carry a result back; without
        /// one it goes back through the page model, as the phone's back button does.
        /// </summary>
        private void OnBackClicked(object sender, EventArgs e)
        {
            if ((CloseCommand ?? (BindingContext as BaseContentPageModel)?.GoBackCommand) is { } goBack && goBack.CanExecute(null))
                goBack.Execute(null);
            else
                SendBackButtonPressed();
        }

        private View CreateFrame()
        {
            var back = new Button { Text = "‹" };
            back.Clicked += OnBackClicked;
            back.SetBinding(IsVisibleProperty, TemplateBinding(nameof(ShowBackButton)));

            var title = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, TemplateBinding(nameof(NavigationTitle)));

            var close = new Button { Text = "✕" };
            close.SetBinding(Button.CommandProperty, TemplateBinding(nameof(CloseCommand)));
            close.SetBinding(IsVisibleProperty, TemplateBinding(nameof(ShowCloseButton)));

            var navBar = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            navBar.Add(back, 0);
            navBar.Add(title, 1);
            navBar.Add(close, 2);
            navBar.SetBinding(IsVisibleProperty, TemplateBinding(nameof(ShowNavBar)));

            var error = new Label();
            error.SetBinding(Label.TextProperty, TemplateBinding(nameof(ErrorText)));
            error.SetBinding(IsVisibleProperty, new Binding(nameof(ErrorText), source: RelativeBindingSource.TemplatedParent, converter: new NotNullConverter()));

            var overlay = new BoxView { Color = Colors.Black, Opacity = 0.4 };
            overlay.SetBinding(IsVisibleProperty, TemplateBinding(nameof(ShowTopOverlay)));

            var frame = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) } };
            frame.Add(navBar, 0, 0);
            frame.Add(error, 0, 1);
            frame.Add(new ContentPresenter(), 0, 2);
            frame.Add(overlay, 0, 2);
            return frame;
        }

        private static Binding TemplateBinding(string path) => new Binding(path, source: RelativeBindingSource.TemplatedParent);
    }
}
