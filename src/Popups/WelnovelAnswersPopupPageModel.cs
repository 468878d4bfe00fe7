/*
 * Drives a popup that either streams a new suggestion of a chosen type from IWelnovelService or
 * shows suggestions already stored in Settings. Initialize picks the path from the navigation key.
 * Each streamed answer is appended chunk by chunk to BerntsSuggestion and then recorded in
 * Settings, so later requests send it back as previously asked. The feedback commands show a
 * thank-you and, for fresh suggestions only, track an analytics event for the stored type.
 */
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Ioc;
using System.Text.RegularExpressions;

namespace IxdaLix.Popups;

public partial class WelnovelAnswersPopupPageModel : ObservableObject
{
    /// <summary>
    /// Resolved from the Prism container when the instance is built, so the service must be
    /// registered before this model is constructed.
    /// </summary>
    private readonly IWelnovelService _welnovelService = ContainerLocator.Container.Resolve<IWelnovelService>();
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsWaiting))]
    bool _loading;

    [ObservableProperty]
    bool _responsGiven;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsWaiting))]
    string _berntsSuggestion;

    [ObservableProperty]
    string _berntsOldSuggestion;

    [ObservableProperty]
    string _title;

    [ObservableProperty]
    string _userFeedback;

    bool oldSuggestions;

    SuggestionType type;

    /// <summary>
    /// Both Loading and BerntsSuggestion notify this property. The streaming path never resets
    /// Loading, so there only the arriving text ends the waiting state.
    /// </summary>
    public bool IsWaiting => Loading && 
        BerntsSuggestion.NotPresent();

    public void Initialize(string navKey, WelnovelMetadata metadata)
    {
        // Every call starts loading with an empty suggestion. The branches below replace the text,
        // or clear Loading for stored suggestions.
        Loading = true;
        BerntsSuggestion = string.Empty;

        // navKey must not be null, because Equals is called on it. A FlightCityCountry key with
        // null Travel falls through to the error text, and so does any unknown key.
        if (navKey.Equals(NavParamKey.FlightCityCountry) && metadata.Travel != null)
        {
            SetUpSuggestion(metadata.SuggestionType, metadata.Travel);
        }
        else if (navKey.Equals(NavParamKey.PreviousSuggestions))
        {
            SetUpPreviousSuggestion(metadata.SuggestionType);
            // ResponsGiven is set up front, the same state the feedback commands leave behind.
            UserFeedback = Strings.Welnovel_Recommended_Limit;
            ResponsGiven = true;
        }
        else
        {
            BerntsSuggestion = Strings.Error_General;
        }
    }

    void SetUpSuggestion(SuggestionType suggestionType, TravelMetaData travel)
    {
        // The case-insensitive match against "en" is passed to every service call as its english
        // flag. The type is kept for the analytics category.
        var english = LanguageHelper.CurrentLanguage().Equals("en", StringComparison.InvariantCultureIgnoreCase);
        type = suggestionType;
        switch (suggestionType)
        {
            case SuggestionType.Book:
                Title = Strings.Welnovel_Recommended_Book;
                // Runs without being awaited, so Initialize returns while the text streams in. In
                // the default case no request starts and Loading stays true.
                GetBookSuggestion(english, travel).RunForget();
                break;
            case SuggestionType.Movie:
                Title = Strings.Welnovel_Recommended_Movie;
                GetMovieSuggestion(english, travel).RunForget();
                break;
            case SuggestionType.Restaurant:
                Title = Strings.Welnovel_Recommended_Restaurant;
                GetRestaurantSuggestion(english, travel).RunForget();
                break;
            case SuggestionType.Activities:
                Title = Strings.Welnovel_Recommended_Activity;
                GetActivitySuggestion(english, travel).RunForget();
                break;
            case SuggestionType.FunFact:
                Title = Strings.Welnovel_Recommended_Fact;
                GetFactSuggestion(english, travel).RunForget();
                break;
            default:
                break;
        }
    }

    void SetUpPreviousSuggestion(SuggestionType suggestionType)
    {
        // Marks stored content, which stops OnInterestingResult from sending analytics.
        oldSuggestions = true;
        Loading = false;
        switch (suggestionType)
        {
            case SuggestionType.Book: 
                Title = Strings.Welnovel_Recommended_Book;
                // Book, movie and restaurant full texts are saved already wrapped in newlines, so
                // they are joined with no separator. Activities and facts are saved bare and are
                // joined with newlines.
                BerntsOldSuggestion = string.Join("", Settings.PrevAskedBooksFullText.Get());
                break;
            case SuggestionType.Movie: 
                Title = Strings.Welnovel_Recommended_Movie;
                BerntsOldSuggestion = string.Join("", Settings.PrevAskedMoviesFullText.Get());
                break;
            case SuggestionType.Restaurant:
                Title = Strings.Welnovel_Recommended_Restaurant;
                BerntsOldSuggestion = string.Join("", Settings.PrevAskedRestaurantsFullText.Get());
                break;
            case SuggestionType.Activities:
                Title = Strings.Welnovel_Recommended_Activity;
                BerntsOldSuggestion = string.Join(Environment.NewLine, Settings.PrevAskedActivities.Get());
                break;
            case SuggestionType.FunFact:
                Title = Strings.Welnovel_Recommended_Fact;
                BerntsOldSuggestion = string.Join(Environment.NewLine, Settings.PrevAskedFacts.Get());
                break;
            default:
                break;
        }
    }

    async Task GetBookSuggestion(bool english, TravelMetaData travel)
    {
        // Earlier titles go to the service comma-separated. Each chunk is appended as it arrives,
        // which raises a change for the bound text each time.
        await foreach (var res in _welnovelService.GetBook(english, travel, string.Join(", ", Settings.PrevAskedBooks.Get())))
        {
            BerntsSuggestion += res;
        }
        // Each double-quoted span in the finished text is saved as a title with its quotes
        // trimmed. For example, Try "Dune" or "Emma" adds Dune and Emma. Movies use the same
        // extraction.
        var regex = new Regex("\"([^\"]*)\"");
        foreach (Match match in regex.Matches(BerntsSuggestion))
        {
            Settings.PrevAskedBooks.Add(match.Value.Trim('"'));
        }
        // The whole answer is also saved for the stored-suggestions view.
        Settings.PrevAskedBooksFullText.Add(Environment.NewLine + BerntsSuggestion + Environment.NewLine);
    }

    async Task GetMovieSuggestion(bool english, TravelMetaData travel)
    {
        await foreach (var res in _welnovelService.GetMovie(english, travel, string.Join(", ", Settings.PrevAskedMovies.Get())))
        {
            BerntsSuggestion += res;
        }
        var regex = new Regex("\"([^\"]*)\"");
        foreach (Match match in regex.Matches(BerntsSuggestion))
        {
            Settings.PrevAskedMovies.Add(match.Value.Trim('"'));
        }
        Settings.PrevAskedMoviesFullText.Add(Environment.NewLine + BerntsSuggestion + Environment.NewLine);
    }

    async Task GetRestaurantSuggestion(bool english, TravelMetaData travel)
    {
        await foreach (var res in _welnovelService.GetFood(english, travel, string.Join(", ", Settings.PrevAskedRestaurants.Get())))
        {
            BerntsSuggestion += res;
        }
        // Captures the text after a digit and a period, up to the next colon or hyphen, with no
        // digits in between. For example, 1. Casa Rosa: pasta saves " Casa Rosa", leading space
        // included, since the match is not trimmed.
        var regex = new Regex("(?<=\\d\\.)[^\\d:-]+(?=[:-])");
        foreach (Match match in regex.Matches(BerntsSuggestion))
        {
            Settings.PrevAskedRestaurants.Add(match.Value);
        }
        Settings.PrevAskedRestaurantsFullText.Add(Environment.NewLine + BerntsSuggestion + Environment.NewLine);
    }

    async Task GetActivitySuggestion(bool english, TravelMetaData travel)
    {
        await foreach (var res in _welnovelService.GetActivity(english, travel, string.Join(", ", Settings.PrevAskedActivities.Get())))
        {
            BerntsSuggestion += res;
        }
        // Activities and facts have no extraction. The whole answer is both sent back as
        // previously asked and shown as a stored suggestion.
        Settings.PrevAskedActivities.Add(BerntsSuggestion);
    }

    async Task GetFactSuggestion(bool english, TravelMetaData travel)
    {
        await foreach (var res in _welnovelService.GetFunFact(english, travel, string.Join(", ", Settings.PrevAskedFacts.Get())))
        {
            BerntsSuggestion += res;
        }
        Settings.PrevAskedFacts.Add(BerntsSuggestion);
    }

    [RelayCommand]
    void IsInteristing()
    {
        OnInterestingResult(true);
    }

    [RelayCommand]
    void NotInteristing()
    {
        OnInterestingResult(false);
    }

    void OnInterestingResult(bool interesting)
    {
        UserFeedback = Strings.General_ThanksForFeedback;
        ResponsGiven = true;

        // Stored suggestions get the thank-you but no event, because type is only set on the fresh
        // path.
        if(oldSuggestions)
        {
            return;
        }

        // Any unlisted type falls back to the fact category.
        string category = type switch
        {
            SuggestionType.Book => AppCenterEventCategory.AIBookCategory,
            SuggestionType.Movie => AppCenterEventCategory.AIMovieCategory,
            SuggestionType.Restaurant => AppCenterEventCategory.AIRestaurantCategory,
            SuggestionType.Activities => AppCenterEventCategory.AIActivityCategory,
            SuggestionType.FunFact => AppCenterEventCategory.AIFactCategory,
            _ => AppCenterEventCategory.AIFactCategory,
        };

        // The answer is sent as the string True or False.
        AppAnalytics.AppCenterAnalytics.TrackInterestingResultAI(category, interesting.ToString());
    }
}
