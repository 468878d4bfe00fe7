/*
 * Shows Content items as a two-column list, where each item gets a pin icon beside its location
 * text and then a description spanning both columns below. Each ItemsSource change appends rows
 * only for items beyond the old list's count and never removes rows. Only a List<Content> is
 * rendered.
 */
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Services.Models;
using System.Collections;

namespace IxdaLix.Pages.Views
{
    public class TipsAndOffersContentList : Grid
    {
        /// <summary>
        /// The default is a non-null empty list, so the first assignment arrives with a non-null
        /// oldValue and passes the guard below.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable<object>), typeof(TipsAndOffersContentList),
                                    new List<object>(), propertyChanged: OnItemSourcePropertyChanged);

        public TipsAndOffersContentList()
        {
            // Leaves a 2-unit gap between rows and between columns.
            RowSpacing = ColumnSpacing = 2;
        }

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as TipsAndOffersContentList).ItemSourcePropertyChanged(oldValue, newValue);
        }

        private void ItemSourcePropertyChanged(object oldValue, object newValue)
        {
            // Assigning null, or assigning from null, changes nothing, and the existing rows stay.
            if(oldValue is null || newValue is null)
                return;
            
            var row = RowDefinitions.Count;
            // Any other collection type yields null, so the loop below runs zero times.
            var collection = newValue as List<Content>;
            // The two columns are added only once, on the first change.
            if (ColumnDefinitions.Count == 0)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = 16 });
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            // Starting at the old count appends only the new items, which assumes the new list
            // extends the old one; row starts after the existing rows, so appended items follow them.
            for (int i = (oldValue as IEnumerable<object>)?.Count() ?? 0; i < (collection?.Count ?? 0); i++)
            {
                var location = collection.ElementAt(i);
 
                // Each item takes two rows: a fixed 25-unit row for pin and location, then an
                // auto-height row for the description; with 2 old items and 3 new ones, only item
                // 2 is added, in rows 4 and 5.
                RowDefinitions.Add(new RowDefinition { Height = 25 });
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
 
                var pinView = new Image { Source = "pin", HorizontalOptions = LayoutOptions.Start, 
                    VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 5) };

                this.AddChild(pinView, column: 0, row: row);
                var locationView = new FadedLabel { HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center, Text = location.Location};

                this.AddChild(locationView, column: 1, row: row);
                row++;
 
                var descriptionView = new ContentLabel { LineSpacing = 1.6f, Margin = new Thickness(0, 0, 0, 18), Text = location.Description };
                // Drops the 18-unit bottom margin on the last item so no gap trails the list.
                if (collection.Last() == location)
                {
                    descriptionView.Margin = new Thickness(0);
                }

                this.AddChild(descriptionView, column: 0, row: row);
                // Spans both columns so the description starts under the pin.
                SetColumnSpan((BindableObject)descriptionView, 2);
                row++;
            }
        }
    }
}
