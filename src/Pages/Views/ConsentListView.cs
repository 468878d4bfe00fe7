/*
 * Builds a vertical list of consent rows from the bound ItemsSource and passes each row's events
 * outward. When ItemsSource becomes non-null, the existing rows are removed. A one-unit-high
 * divider goes on top, followed by one ConsentView per consent in list order. Row toggles and link
 * taps are raised again as Toggled and Tapped.
 */
using IxdaLix.Constants;
using IxdaLix.Events;
using IxdaLix.Services.Models;

namespace IxdaLix.Pages.Views
{
    public class ConsentListView : VerticalStackLayout
    {
        /// <summary>
        /// The change callback rebuilds the rows each time a new source is set.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
       propertyName: "ItemsSource",
       returnType: typeof(IEnumerable<object>),
       declaringType: typeof(ConsentListView),
       defaultValue: default(IEnumerable<object>),
       defaultBindingMode: BindingMode.OneWay,
       propertyChanged: OnItemSourcePropertyChanged);

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public event EventHandler<ConsentEventArgs> Toggled;
        public event EventHandler<ConsentEventArgs> Tapped;

        public ConsentListView()
        {
            Padding = new Thickness(15, 0);
        }

        static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ConsentListView).ItemSourcePropertyChanged(oldValue, newValue);
        }

        void ItemSourcePropertyChanged(object oldValue, object newValue)
        {
            // A null source keeps the rows already shown rather than clearing them.
            if (newValue == null)
            {
                return;
            }

            var consents = newValue as List<Consent>;
            // Clearing first makes each new source replace the previous rows instead of adding to
            // them.
            Children.Clear();
            Children.Add(new BoxView { Color = AlrevelColors.alrevel_lyseGra, HeightRequest = 1 });

            var consentViews = consents.Select(consent => new ConsentView(consent));

            foreach (var consentView in consentViews)
            {
                consentView.ConsentToggled += Handle_Toggled;
                consentView.LinkTapped += ConsentView_LinkTapped;

                Children.Add(consentView);
            }
        }

        void Handle_Toggled(object sender, ConsentEventArgs e)
        {
            // The sender received from the row is passed on unchanged, not replaced by this list.
            Toggled?.Invoke(sender, e);
        }

        void ConsentView_LinkTapped(object sender, ConsentEventArgs e)
        {
            Tapped?.Invoke(sender, e);
        }
    }
}
