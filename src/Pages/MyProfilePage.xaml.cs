/*
 * Builds the profile page in code, binding its value labels, edit links and alert icons to
 * view-model properties and commands.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace IxdaLix.Pages;

public partial class MyProfilePage : BaseContentPage
{
    private void InitializeComponent()
    {
        EmailLabel = CreateValueLabel(1, "UserProfile.Email", true);
        PhoneLabel = CreateValueLabel(3, "UserProfile.PhoneNumber", false);

        Microsoft.Maui.Controls.Internals.INameScope scope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, scope);
        scope.RegisterName("EmailLabel", EmailLabel);
        EmailLabel.StyleId ??= "EmailLabel";
        scope.RegisterName("PhoneLabel", PhoneLabel);
        PhoneLabel.StyleId ??= "PhoneLabel";

        this.SetBinding(BaseContentPage.ErrorTextProperty, new Binding("ErrorMessage"));
        this.NavigationTitle = Translate("ProfilePage.YourProfile");
        this.SetValue(IxdaLix.Pages.Base.BaseContentPage.ShowBackButtonProperty, true);
        this.SetBinding(BaseContentPage.CloseCommandProperty, new Binding("GoBackCommand"));

        var scroll = new ScrollView
        {
            Padding = new Thickness(0d, 0d, 0d, 30d),
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(-7d, 0d)
        };
        var rootStack = new VerticalStackLayout { Spacing = 12d };

        // About me
        rootStack.Children.Add(CreateHeadline(new Thickness(17d, 5d, 17d, 0d), "ProfilePage.AboutMe", null));

        var profileGrid = CreateSectionGrid(7, GridLength.Auto, GridLength.Star);
        profileGrid.Children.Add(CreateDivider(0, 2));
        profileGrid.Children.Add(CreateCaptionLabel(1, "ProfilePage.FullName"));
        profileGrid.Children.Add(CreateValueLabel(1, "UserProfile.FullName", false));
        profileGrid.Children.Add(CreateDivider(2, 2));
        profileGrid.Children.Add(CreateCaptionLabel(3, "ProfilePage.PostalCode"));
        profileGrid.Children.Add(CreateValueLabel(3, "UserProfile.PostalCode", false));
        profileGrid.Children.Add(CreateDivider(4, 2));

        var aboutMeLink = new LinkLabel
        {
            Margin = new Thickness(17d, 0d),
            HorizontalOptions = LayoutOptions.End,
            Text = Translate("ProfilePage.Edit")
        };
        Grid.SetRow(aboutMeLink, 5);
        Grid.SetColumn(aboutMeLink, 1);
        aboutMeLink.SetValue(LinkLabel.FontSizeProperty, 14d);
        aboutMeLink.SetBinding(LinkLabel.LinkCommandProperty, new Binding("NavigateToAboutMeCommand"));
        AutomationProperties.SetIsInAccessibleTree(aboutMeLink, true);
        AutomationProperties.SetName(aboutMeLink, Translate("ProfilePage.Edit"));
        ApplyChevronStyle(aboutMeLink, true);
        profileGrid.Children.Add(aboutMeLink);
        profileGrid.Children.Add(CreateDivider(6, 2));
        rootStack.Children.Add(profileGrid);

        // My airport
        rootStack.Children.Add(CreateHeadline(new Thickness(17d, 8d, 17d, 0d), "ProfilePage.MyAirport", "ProfilePage.MyAirport.Accessibility"));

        var airportGrid = CreateSectionGrid(3, GridLength.Auto, GridLength.Star, GridLength.Auto);
        airportGrid.Children.Add(CreateDivider(0, 3));
        airportGrid.Children.Add(CreateValueLabel(1, "Airport", true));
        var airportLink = CreateEditLabel(null, true);
        var airportTap = new TapGestureRecognizer();
        airportTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AirportSelectCommand"));
        airportLink.GestureRecognizers.Add(airportTap);
        airportGrid.Children.Add(CreateEditCell(1, airportLink));
        airportGrid.Children.Add(CreateDivider(2, 3));
        rootStack.Children.Add(airportGrid);

        // Vehicle
        rootStack.Children.Add(CreateHeadline(new Thickness(17d, 8d, 17d, 0d), "ProfilePage.Vehicle", "ProfilePage.Vehicle.Accessibility"));

        var vehicleGrid = CreateSectionGrid(3, GridLength.Auto, GridLength.Star, GridLength.Auto);
        vehicleGrid.Children.Add(CreateDivider(0, 3));
        vehicleGrid.Children.Add(CreateValueLabel(1, "RegistrationNumbers", true));
        vehicleGrid.Children.Add(CreateEditCell(1, CreateEditLabel("NavigateToVehicleCommand", true)));
        vehicleGrid.Children.Add(CreateDivider(2, 3));
        rootStack.Children.Add(vehicleGrid);

        // Credit card
        rootStack.Children.Add(CreateHeadline(new Thickness(17d, 8d, 17d, 0d), "ProfilePage.CreditCard", "ProfilePage.CreditCard"));

        var creditCardGrid = CreateSectionGrid(3, GridLength.Auto, GridLength.Star, GridLength.Auto);
        creditCardGrid.Children.Add(CreateDivider(0, 3));
        creditCardGrid.Children.Add(CreateValueLabel(1, "PaymentCards", true));
        creditCardGrid.Children.Add(CreateEditCell(1, CreateEditLabel("NavigateToCreditCardCommand", true)));
        creditCardGrid.Children.Add(CreateDivider(2, 3));
        rootStack.Children.Add(creditCardGrid);

        // Account information
        rootStack.Children.Add(CreateHeadline(new Thickness(17d, 8d, 17d, 0d), "ProfilePage.AccountInformation", null));

        var accountGrid = CreateSectionGrid(7, GridLength.Auto, GridLength.Star, GridLength.Auto);
        accountGrid.Children.Add(CreateDivider(0, 3));
        accountGrid.Children.Add(CreateCaptionLabel(1, "ProfilePage.Email"));
        accountGrid.Children.Add(EmailLabel);
        accountGrid.Children.Add(CreateAlertIcon(1, "EmailNotConfirmed", this.EmailNotConfirmedPropertyChanged));
        accountGrid.Children.Add(CreateEditCell(1, CreateEditLabel("NavigateToEmailCommand", false)));
        accountGrid.Children.Add(CreateDivider(2, 3));
        accountGrid.Children.Add(CreateCaptionLabel(3, "ProfilePage.Phone"));
        accountGrid.Children.Add(CreateAlertIcon(3, "PhoneNotConfirmed", this.PhoneNotConfirmedPropertyChanged));
        accountGrid.Children.Add(PhoneLabel);
        accountGrid.Children.Add(CreateEditCell(3, CreateEditLabel("NavigateToPhoneCommand", true)));
        accountGrid.Children.Add(CreateDivider(4, 3));
        accountGrid.Children.Add(CreateCaptionLabel(5, "ProfilePage.Password"));
        accountGrid.Children.Add(CreateEditCell(5, CreateEditLabel("NavigateToPasswordCommand", true)));
        accountGrid.Children.Add(CreateDivider(6, 3));
        rootStack.Children.Add(accountGrid);

        scroll.Content = rootStack;
        this.SetValue(ContentPage.ContentProperty, scroll);

        static string Translate(string key) =>
            (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

        static Grid CreateSectionGrid(int rowCount, params GridLength[] columns)
        {
            var grid = new Grid
            {
                ColumnSpacing = 12d,
                RowSpacing = 15d,
                BackgroundColor = Colors.White
            };
            for (int i = 0; i < rowCount; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition(new GridLength(i % 2 == 0 ? 1d : 18d)));
            }
            foreach (var width in columns)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(width));
            }
            return grid;
        }

        static BoxView CreateDivider(int row, int columnSpan)
        {
            var divider = new BoxView { Color = AlrevelColors.alrevel_lyseGra };
            Grid.SetColumn(divider, 0);
            Grid.SetRow(divider, row);
            Grid.SetColumnSpan(divider, columnSpan);
            return divider;
        }

        static MediumTitleLabel CreateHeadline(Thickness margin, string key, string? accessibilityKey)
        {
            var headline = new MediumTitleLabel { Margin = margin, Text = Translate(key) };
            if (accessibilityKey != null)
            {
                AutomationProperties.SetName(headline, Translate(accessibilityKey));
            }
            return headline;
        }

        static ContentLabel CreateCaptionLabel(int row, string key)
        {
            var caption = new ContentLabel { Margin = new Thickness(17d, 0d), Text = Translate(key) };
            Grid.SetColumn(caption, 0);
            Grid.SetRow(caption, row);
            return caption;
        }

        static FadedLabel CreateValueLabel(int row, string path, bool truncate)
        {
            var value = new FadedLabel { FontSize = 14d };
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            if (truncate)
            {
                value.LineBreakMode = LineBreakMode.TailTruncation;
            }
            value.SetBinding(Label.TextProperty, new Binding(path));
            return value;
        }

        static void ApplyChevronStyle(LinkLabel link, bool transparentLine)
        {
            link.SetValue(LinkLabel.ChevronVisibleProperty, true);
            link.SetValue(LinkLabel.HideUnderlineProperty, true);
            if (transparentLine)
            {
                link.SetValue(LinkLabel.LineColorProperty, Colors.Transparent);
            }
            link.SetValue(LinkLabel.ChevronDirectionProperty, ChevronDirection.Right);
        }

        static LinkLabel CreateEditLabel(string? commandPath, bool transparentLine)
        {
            var link = new LinkLabel { HorizontalOptions = LayoutOptions.End, Text = Translate("ProfilePage.Edit") };
            link.SetValue(LinkLabel.FontSizeProperty, 14d);
            if (commandPath != null)
            {
                link.SetBinding(LinkLabel.LinkCommandProperty, new Binding(commandPath));
            }
            AutomationProperties.SetIsInAccessibleTree(link, false);
            ApplyChevronStyle(link, transparentLine);
            return link;
        }

        static ContentView CreateEditCell(int row, LinkLabel link)
        {
            var cell = new ContentView
            {
                Margin = new Thickness(0d, 0d, 17d, 0d),
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(cell, row);
            Grid.SetColumn(cell, 2);
            AutomationProperties.SetIsInAccessibleTree(cell, true);
            AutomationProperties.SetName(cell, Translate("ProfilePage.Edit"));
            cell.Content = link;
            return cell;
        }

        static ExtImage CreateAlertIcon(int row, string visibilityPath, System.ComponentModel.PropertyChangedEventHandler propertyChanged)
        {
            var icon = new ExtImage { WidthRequest = 20d, HorizontalOptions = LayoutOptions.Start };
            Grid.SetRow(icon, row);
            Grid.SetColumn(icon, 1);
            icon.SetValue(ExtImage.TintColorProperty, AlrevelColors.AlrevelFiolett);
            icon.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
            icon.PropertyChanged += propertyChanged;
            icon.SetValue(Image.SourceProperty, (ImageSource)"alert.png");
            return icon;
        }
    }
}
