/*
 * A vertical stack control that loads its paired XAML in the constructor and exposes four bindable
 * properties: two strings that default to empty and two colors that default to AlrevelColors
 * values.
 */
using IxdaLix.Constants;

namespace IxdaLix.Controls;

public partial class EmptyView : VerticalStackLayout
{
    #region Constructor

    public EmptyView()
    {
        // InitializeComponent builds the child views declared in the paired XAML, so it must run
        // before any child element is used.
        InitializeComponent();
    }

    #endregion

    #region Bindable properties

    /// <summary>
    /// Each wrapper only calls GetValue/SetValue, so bindings that set the BindableProperty
    /// directly skip the wrapper; TwoWay makes bindings push changes back to their source by
    /// default.
    /// </summary>
    public static BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(EmptyView), string.Empty, BindingMode.TwoWay);
    public string Header { get => (string)GetValue(HeaderProperty); set { SetValue(HeaderProperty, value); } }

    /// <summary>
    /// The AlrevelColors default applies to every instance until a value is set.
    /// </summary>
    public static BindableProperty HeaderUnderlineColorProperty = BindableProperty.Create(nameof(HeaderUnderlineColor), typeof(Color), typeof(EmptyView), AlrevelColors.alrevel_varselRod, BindingMode.TwoWay);
    public Color HeaderUnderlineColor { get => (Color)GetValue(HeaderUnderlineColorProperty); set { SetValue(HeaderUnderlineColorProperty, value); } }


    /// <summary>
    /// An unset Message reads as string.Empty, not null.
    /// </summary>
    public static BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(EmptyView), string.Empty, BindingMode.TwoWay);
    public string Message { get => (string)GetValue(MessageProperty); set { SetValue(MessageProperty, value); } }

    public static BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(EmptyView), AlrevelColors.alrevel_mellomGra, BindingMode.TwoWay);
    public Color TextColor { get => (Color)GetValue(TextColorProperty); set { SetValue(TextColorProperty, value); } }

    #endregion
}
