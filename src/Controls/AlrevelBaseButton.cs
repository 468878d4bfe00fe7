/*
 * Defines a family of MAUI buttons that share one look. The base button sets white fill, a black
 * one-unit border, a fixed 250×45 size and a medium font, and plays a short press animation on
 * each click. StandardButton restyles itself whenever IsEnabled or FontAttributes change, by
 * re-running its styling from OnPropertyChanged. TransparentButton keeps the base setup and only
 * swaps colors. DynamicTransparentButton derives straight from Button, so it gets no click
 * animation and no fixed width.
 */
using System.Runtime.CompilerServices;
using IxdaLix.Constants;
using Microsoft.Maui.Controls;

namespace IxdaLix.Controls
{
    public class PanContainer : ContentView
    {
        public PanContainer() { }
    }

    public class AlrevelBaseButton : Button
    {
        private static readonly BindableProperty BorderOpacityProperty = BindableProperty.Create(nameof(BorderOpacity),
            typeof(float), typeof(AlrevelBaseButton), 1f);

        private static readonly BindableProperty IsReadyProperty = BindableProperty.Create(nameof(IsReady),
            typeof(bool), typeof(AlrevelBaseButton), false);

        public AlrevelBaseButton()
        {
            BackgroundColor = AlrevelColors.alrevel_white;
            BorderColor = AlrevelColors.alrevel_black;
            // Square corners on iOS and a radius of 1 on every other platform.
            CornerRadius = DeviceInfo.Platform == DevicePlatform.iOS ? 0 : 1;
            BorderWidth = 1;
            FontFamily = "Alrevel-Medium";
            FontSize = 14;
            HeightRequest = 45;
            WidthRequest = 250;
            HorizontalOptions = LayoutOptions.Center;

            Padding = new Thickness(30, 0);
            TextColor = AlrevelColors.alrevel_black;
            // The handler is attached once per instance, so each click runs exactly one animation.
            Clicked += AlrevelBaseButton_Clicked;
        }

        public float BorderOpacity
        {
            get => (float)GetValue(BorderOpacityProperty);
            set => SetValue(BorderOpacityProperty, value);
        }

        public bool IsReady
        {
            get => (bool)GetValue(IsReadyProperty);
            set => SetValue(IsReadyProperty, value);
        }

        private async void AlrevelBaseButton_Clicked(object? sender, EventArgs e)
        {
            // The button shrinks to 99% over 25 ms, holds for 50 ms, then returns to full size
            // over 25 ms, about 100 ms in all. Rapid clicks can overlap these sequences.
            await this.ScaleTo(0.99, 25, Easing.Linear);
            await Task.Delay(50);
            await this.ScaleTo(1, 25, Easing.Linear);
        }
    }

    public class StandardButton : AlrevelBaseButton
    {
        public StandardButton()
        {
            // The base constructor has already run, so these calls replace its white fill and
            // black border.
            SetStyle();
            SetFont();
            TextColor = Colors.White;
        }

        protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Property changes are matched by name, and any other property passes through
            // untouched.
            if (propertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                SetStyle();
            }

            if (propertyName == Button.FontAttributesProperty.PropertyName)
            {
                SetFont();
            }
        }

        private void SetStyle()
        {
            if (IsEnabled)
            {
                EnabledStyle();
                return;
            }

            DisabledStyle();
        }

        private void EnabledStyle()
        {
            BackgroundColor = AlrevelColors.AlrevelFiolett;
            BorderColor = AlrevelColors.AlrevelFiolett;
        }

        private void DisabledStyle()
        {
            BackgroundColor = AlrevelColors.alrevel_lyseGra;
            BorderColor = AlrevelColors.alrevel_lyseGra;
        }

        private void SetFont()
        {
            // This is an exact equality check, so Bold combined with Italic falls through to the
            // medium font.
            if (FontAttributes == FontAttributes.Bold)
            {
                FontFamily = "Alrevel-Bold";
                return;
            }

            FontFamily = "Alrevel-Medium";
        }
    }

    public class TransparentButton : AlrevelBaseButton
    {
        public TransparentButton()
        {
            // These values overwrite the colors the base constructor set. Size, width and the
            // click animation are inherited unchanged.
            BackgroundColor = Colors.Transparent;
            BorderColor = AlrevelColors.alrevel_mellomGra;
            TextColor = AlrevelColors.alrevel_mellomGra;
            FontSize = 14;
        }
    }

    public class DynamicTransparentButton : Button
    {
        public DynamicTransparentButton()
        {
            BackgroundColor = Colors.Transparent;
            BorderColor = AlrevelColors.AlrevelFiolett;
            BorderWidth = 1;
            CornerRadius = DeviceInfo.Platform == DevicePlatform.iOS ? 0 : 1;
            FontFamily = "Alrevel-Medium";
            FontSize = 14;
            HeightRequest = 45;
            TextColor = AlrevelColors.AlrevelFiolett;
        }
    }
}
