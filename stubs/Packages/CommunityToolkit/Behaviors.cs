// Stand-in for CommunityToolkit.Maui's behaviors (not served by any registry here):
// CommunityToolkit.Maui.Behaviors.UserStoppedTypingBehavior, the one toolkit behavior src uses
// (SearchTravelPage). When the text of the InputView it is attached to stops changing for
// StoppedTypingTimeThreshold milliseconds and is at least MinimumLengthThreshold long, it runs
// Command with the text on the view's dispatcher. Like the toolkit's behaviors it takes the view's
// BindingContext, so "SetBinding(CommandProperty, "X")" binds to the page model.
namespace CommunityToolkit.Maui.Behaviors
{
    public class UserStoppedTypingBehavior : Behavior<InputView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(UserStoppedTypingBehavior));

        public static readonly BindableProperty StoppedTypingTimeThresholdProperty =
            BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);

        public static readonly BindableProperty MinimumLengthThresholdProperty =
            BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);

        private CancellationTokenSource _typing;
        private InputView _view;

        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>Milliseconds without a change before the command runs.</summary>
        public int StoppedTypingTimeThreshold
        {
            get => (int)GetValue(StoppedTypingTimeThresholdProperty);
            set => SetValue(StoppedTypingTimeThresholdProperty, value);
        }

        public int MinimumLengthThreshold
        {
            get => (int)GetValue(MinimumLengthThresholdProperty);
            set => SetValue(MinimumLengthThresholdProperty, value);
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _typing?.Cancel();
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _typing?.Cancel();
            var typing = _typing = new CancellationTokenSource();
            var view = (InputView)sender;
            try
            {
                await Task.Delay(StoppedTypingTimeThreshold, typing.Token).ConfigureAwait(false);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            view.Dispatcher.Dispatch(() =>
            {
                if (typing.IsCancellationRequested || _view != view)
                    return;
                var text = view.Text ?? string.Empty;
                if (text.Length < MinimumLengthThreshold)
                    return;
                if (Command?.CanExecute(text) == true)
                    Command.Execute(text);
            });
        }
    }
}
