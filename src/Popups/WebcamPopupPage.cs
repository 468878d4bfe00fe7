using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Converters;
using IxdaLix.Resources.Strings;

namespace IxdaLix.Popups;

/// <summary>
/// The airport's webcam in a popup: its title, the image with when it was updated, a loading
/// indicator and the error text; the close button closes it through the model.
/// </summary>
public class WebcamPopupPage : BasePopUpPage
{
    public WebcamPopupPage(WebcamPopupPageModel model) : base(model)
    {
        var title = new LargeLabelBold { VerticalOptions = LayoutOptions.Center };
        title.SetBinding(Label.TextProperty, nameof(WebcamPopupPageModel.Title));
        var close = new Button { Text = Strings.General_Done };
        close.SetBinding(Button.CommandProperty, nameof(WebcamPopupPageModel.CloseCommand));
        var header = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
        header.Add(title, 0);
        header.Add(close, 1);

        var loading = new ActivityIndicator();
        loading.SetBinding(ActivityIndicator.IsRunningProperty, nameof(WebcamPopupPageModel.IsBusy));
        loading.SetBinding(IsVisibleProperty, nameof(WebcamPopupPageModel.IsBusy));

        var image = new Image { Aspect = Aspect.AspectFit, HeightRequest = 220 };
        AutomationProperties.SetName(image, Strings.WebcamPage_WebcamName);
        image.SetBinding(Image.SourceProperty, nameof(WebcamPopupPageModel.WebcamImage));
        image.SetBinding(IsVisibleProperty, new Binding(nameof(WebcamPopupPageModel.WebcamImage), converter: new NotNullConverter()));

        var updated = new SmallTitleLabel();
        updated.SetBinding(Label.TextProperty, nameof(WebcamPopupPageModel.LastUpdated));
        var error = new ContentLabel();
        error.SetBinding(Label.TextProperty, nameof(WebcamPopupPageModel.ErrorMessage));
        error.SetBinding(IsVisibleProperty, new Binding(nameof(WebcamPopupPageModel.ErrorMessage), converter: new NotNullConverter()));

        Content = new VerticalStackLayout
        {
            BackgroundColor = AlrevelColors.alrevel_white,
            Padding = new Thickness(20),
            Spacing = 12,
            Children = { header, loading, image, updated, error }
        };
        model.Initialized();
    }
}
