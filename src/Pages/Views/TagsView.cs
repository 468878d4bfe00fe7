/*
 * Shows a list of tag strings as one wrapping small label between two divider lines, with 5-unit
 * side columns as padding. Spaces inside a tag become non-breaking, so a tag stays on one line,
 * and five ordinary spaces between tags are where wrapping can happen. Rows are divider, text and
 * divider, and they are rebuilt on every accepted ItemsSource change.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using System.Collections;
using System.Text;

namespace IxdaLix.Pages.Views;

public class TagsView : Grid
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(propertyName: nameof(ItemsSource),
      returnType: typeof(IEnumerable<object>),
      declaringType: typeof(TagsView),
      defaultValue: default(IEnumerable<object>),
      propertyChanged: OnItemSourcePropertyChanged);



    public TagsView()
	{
        ColumnDefinitions.Add(new ColumnDefinition { Width = 5 });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = 5 });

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
    (bindable as TagsView).ItemSourcePropertyChanged(oldValue, newValue);
  }

  private void ItemSourcePropertyChanged(object oldValue, object newValue)
    {
    // Returns early, before clearing, so a value rejected by the Not check leaves the previous
    // content; the cast below depends on this guard.
    if (newValue.Not<List<string>>()) return;

    Children.Clear();
    RowDefinitions.Clear();

    RowDefinitions.Add(new RowDefinition { Height = 1 });
    this.AddChild(new BoxView { HeightRequest = 1, Color = AlrevelColors.alrevel_lyseGra }, 0, 0, 3);
    RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

    StringBuilder stringBuilder = new StringBuilder();
    foreach (string text in (newValue as List<string>))
      stringBuilder.Append(text.Replace(" ", "\u00A0") + "     ");

    // An empty list, or a single empty tag (exactly five spaces), stops here and leaves only the
    // top divider and an empty row.
    if (stringBuilder.Length <= 5) return;

    stringBuilder.Remove(stringBuilder.Length - 5, 5);

    this.AddChild(new ContentLabelSmall { Text = stringBuilder.ToString(), VerticalOptions = LayoutOptions.End, LineSpacing = DeviceInfo.Platform == DevicePlatform.iOS ? 6 : 1.8, TextColor = AlrevelColors.alrevel_mellomGra, Margin = new Thickness(0, 3) }, 1, 1);

    RowDefinitions.Add(new RowDefinition { Height = 3 });
    // The bottom divider sits in a 3-unit row and is pushed down by a 2-unit top margin.
    this.AddChild(new BoxView { HeightRequest = 1, Margin = new Thickness(0, 2, 0, 0), Color = AlrevelColors.alrevel_lyseGra }, 0, 2, 3);
  }
}
