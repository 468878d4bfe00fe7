using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Converters;

namespace IxdaLix.Views;

/// <summary>
/// A notice box: an optional bold title over the message, on FillColor inside a BorderColor
/// border. The box shows only while there is a message, so a page can bind Message to a text
/// that is often empty.
/// </summary>
public class MessageView : ContentView
{
    public static readonly BindableProperty MessageProperty =
        BindableProperty.Create(nameof(Message), typeof(string), typeof(MessageView), null);

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(MessageView), null);

    public static readonly BindableProperty FillColorProperty =
        BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(MessageView), AlrevelColors.alrevel_white);

    public static readonly BindableProperty BorderColorProperty =
        BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(MessageView), AlrevelColors.AlrevelVarselGul);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MessageView), AlrevelColors.alrevel_black);

    public MessageView()
    {
        var title = new LabelBold();
        title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
        title.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        title.SetBinding(IsVisibleProperty, new Binding(nameof(Title), source: this, converter: new NotNullConverter()));

        var message = new ContentLabel();
        message.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));
        message.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));

        var box = new BorderedFrame
        {
            Padding = new Thickness(12, 8),
            Content = new VerticalStackLayout { Spacing = 4, Children = { title, message } }
        };
        box.SetBinding(BackgroundColorProperty, new Binding(nameof(FillColor), source: this));
        box.SetBinding(Microsoft.Maui.Controls.Frame.BorderColorProperty, new Binding(nameof(BorderColor), source: this));
        box.SetBinding(IsVisibleProperty, new Binding(nameof(Message), source: this, converter: new NotNullConverter()));

        Content = box;
    }

    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public Color FillColor
    {
        get => (Color)GetValue(FillColorProperty);
        set => SetValue(FillColorProperty, value);
    }

    public Color BorderColor
    {
        get => (Color)GetValue(BorderColorProperty);
        set => SetValue(BorderColorProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }
}
