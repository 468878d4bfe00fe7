// Stand-in for the phone: the Essentials the app calls (preferences, app and device info, network,
// launcher/browser, SMS, e-mail, dialler, contacts, location, display, share, secure storage, file
// system). What a person would see (an opened address, a composed SMS, ...) goes to Phone.Log.
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace IxdaLix.Stubs.Device;

static class Essentials
{
    /// <summary>Puts the fakes in place through MAUI's internal static SetDefault/SetCurrent.</summary>
    public static void Install(Phone phone)
    {
        Set(typeof(Preferences), new FakePreferences());
        Set(typeof(SecureStorage), new FakeSecureStorage());
        Set(typeof(AppInfo), new FakeAppInfo(phone));
        Set(typeof(DeviceInfo), new FakeDeviceInfo());
        Set(typeof(DeviceDisplay), new FakeDeviceDisplay());
        Set(typeof(Connectivity), phone.Network);
        Set(typeof(Launcher), new FakeLauncher(phone));
        Set(typeof(Browser), new FakeBrowser(phone));
        Set(typeof(Sms), new FakeSms(phone));
        Set(typeof(Email), new FakeEmail(phone));
        Set(typeof(PhoneDialer), new FakePhoneDialer(phone));
        Set(typeof(Contacts), new FakeContacts(phone));
        Set(typeof(Geolocation), new FakeGeolocation());
        Set(typeof(Share), new FakeShare(phone));
        Set(typeof(FileSystem), new FakeFileSystem());
    }

    static void Set(Type holder, object fake)
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        var method = holder.GetMethod("SetDefault", flags) ?? holder.GetMethod("SetCurrent", flags)
            ?? throw new MissingMethodException(holder.FullName, "SetDefault/SetCurrent");
        method.Invoke(null, [fake]);
    }
}

sealed class FakePreferences : IPreferences
{
    readonly Dictionary<string, object> _values = new();

    static string Key(string key, string sharedName) => (sharedName ?? "") + "\u0001" + key;

    public bool ContainsKey(string key, string sharedName = null)
    {
        lock (_values) return _values.ContainsKey(Key(key, sharedName));
    }

    public void Remove(string key, string sharedName = null)
    {
        lock (_values) _values.Remove(Key(key, sharedName));
    }

    public void Clear(string sharedName = null)
    {
        var prefix = (sharedName ?? "") + "\u0001";
        lock (_values)
            foreach (var k in _values.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
                _values.Remove(k);
    }

    public void Set<T>(string key, T value, string sharedName = null)
    {
        lock (_values)
        {
            if (value == null) _values.Remove(Key(key, sharedName));
            else _values[Key(key, sharedName)] = value;
        }
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        object value;
        lock (_values)
            if (!_values.TryGetValue(Key(key, sharedName), out value)) return defaultValue;
        if (value is T t) return t;
        try
        {
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }
}

sealed class FakeSecureStorage : ISecureStorage
{
    readonly Dictionary<string, string> _values = new();

    public Task<string> GetAsync(string key)
    {
        lock (_values) return Task.FromResult(_values.TryGetValue(key, out var v) ? v : null);
    }

    public Task SetAsync(string key, string value)
    {
        lock (_values) _values[key] = value;
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        lock (_values) return _values.Remove(key);
    }

    public void RemoveAll()
    {
        lock (_values) _values.Clear();
    }
}

sealed class FakeAppInfo(Phone phone) : IAppInfo
{
    public string PackageName => "com.ixdalix.app";
    public string Name => "IxdaLix";
    public string VersionString => "1.0.0";
    public Version Version => new(1, 0, 0);
    public string BuildString => "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    public void ShowSettingsUI() => phone.Record("settings: the app's system settings were shown");
}

sealed class FakeDeviceInfo : IDeviceInfo
{
    public string Model => "Pixel 7";
    public string Manufacturer => "Google";
    public string Name => "Phone";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Physical;
}

sealed class FakeDeviceDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; } =
        new(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

/// <summary>The network: Internet over Wi-Fi until <see cref="Phone.SetNetworkAccess"/> says otherwise.</summary>
public sealed class FakeConnectivity(Phone phone) : IConnectivity
{
    public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        NetworkAccess == NetworkAccess.None ? [] : [ConnectionProfile.WiFi];

    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

    internal void Change(NetworkAccess access)
    {
        NetworkAccess = access;
        phone.Dispatcher.Dispatch(() =>
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access, ConnectionProfiles)));
    }
}

sealed class FakeLauncher(Phone phone) : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        phone.Record($"open: {uri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        phone.Record($"open file: {request?.File?.FullPath}");
        return Task.FromResult(true);
    }

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

sealed class FakeBrowser(Phone phone) : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        phone.Record($"browser: {uri}");
        return Task.FromResult(true);
    }
}

sealed class FakeSms(Phone phone) : ISms
{
    public bool IsComposeSupported => true;

    public Task ComposeAsync(SmsMessage message)
    {
        var to = string.Join(",", message?.Recipients ?? []);
        phone.Record($"sms: to={to} body={message?.Body}");
        return Task.CompletedTask;
    }
}

sealed class FakeEmail(Phone phone) : IEmail
{
    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage message)
    {
        var to = string.Join(",", message?.To ?? []);
        phone.Record($"email: to={to} subject={message?.Subject} body={message?.Body}");
        return Task.CompletedTask;
    }
}

sealed class FakePhoneDialer(Phone phone) : IPhoneDialer
{
    public bool IsSupported => true;

    public void Open(string number) => phone.Record($"dial: {number}");
}

sealed class FakeContacts(Phone phone) : IContacts
{
    public Task<Contact> PickContactAsync()
    {
        phone.Record("contacts: a contact picker was shown and cancelled");
        return Task.FromResult<Contact>(null);
    }

    public Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<IEnumerable<Contact>>([]);
}

/// <summary>Where the phone is: IXDALIX_LOCATION="lat,lon"; unset, no location is known.</summary>
sealed class FakeGeolocation : IGeolocation
{
    public bool IsListeningForeground { get; private set; }
    public bool IsEnabled => true;
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }

    static Location Current()
    {
        var parts = Environment.GetEnvironmentVariable("IXDALIX_LOCATION")?.Split(',');
        if (parts is not { Length: 2 }) return null;
        var ok = double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                 & double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon);
        return ok ? new Location(lat, lon) { Timestamp = DateTimeOffset.UtcNow } : null;
    }

    public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Current());

    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
        Task.FromResult(Current());

    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
    {
        IsListeningForeground = true;
        return Task.FromResult(true);
    }

    public void StopListeningForeground() => IsListeningForeground = false;
}

sealed class FakeShare(Phone phone) : IShare
{
    public Task RequestAsync(ShareTextRequest request)
    {
        phone.Record($"share: title={request?.Title} text={request?.Text} uri={request?.Uri}");
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareFileRequest request)
    {
        phone.Record($"share: file={request?.File?.FullPath}");
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareMultipleFilesRequest request)
    {
        phone.Record($"share: files={string.Join(",", request?.Files?.Select(f => f.FullPath) ?? [])}");
        return Task.CompletedTask;
    }
}

/// <summary>App data and cache in a fresh temporary folder per phone.</summary>
sealed class FakeFileSystem : IFileSystem
{
    readonly string _root = Directory.CreateTempSubdirectory("ixdalix-phone-").FullName;

    public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(_root, "data")).FullName;
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(_root, "cache")).FullName;

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromException<Stream>(new FileNotFoundException("No app package files on this phone.", filename));

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}
