// Small working replacement for the remote servers the IxdaLix app calls: the state they all share.
// It is loaded from the JSON data file (data.json or the file --data names), one top-level section
// per remote server area ("weather", "internet", ...), and changed in memory by the calls; it is
// never written back to the file.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public sealed class State
{
    static readonly JsonDocumentOptions ParseOptions = new()
    {
        CommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    readonly object sync = new();

    public State(JsonObject data, string dataFile = null)
    {
        Data = data ?? new JsonObject();
        DataFile = dataFile;
    }

    /// <summary>Reads a data file (comments and trailing commas allowed; the top level must be an object).</summary>
    public static State Load(string dataFile)
    {
        var path = Path.GetFullPath(dataFile);
        var node = JsonNode.Parse(File.ReadAllText(path), documentOptions: ParseOptions);
        if (node is not JsonObject data)
            throw new InvalidDataException($"{path}: the top level must be a JSON object");
        return new State(data, path);
    }

    /// <summary>The full path of the file the state was loaded from (null when built in code).</summary>
    public string DataFile { get; }

    /// <summary>
    /// The whole tree. Read or change it only inside <see cref="Read{T}"/> or <see cref="Change"/>
    /// (or a lock on <see cref="Sync"/>), and let no node escape the lock: copy out plain values,
    /// strings or <c>DeepClone()</c>s.
    /// </summary>
    public JsonObject Data { get; }

    /// <summary>The lock that guards <see cref="Data"/>.</summary>
    public object Sync => sync;

    /// <summary>The server's clock (UTC); a test may fix it.</summary>
    public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;

    public DateTimeOffset Now => Clock();

    public T Read<T>(Func<JsonObject, T> read)
    {
        lock (sync)
            return read(Data);
    }

    public void Change(Action<JsonObject> change)
    {
        lock (sync)
            change(Data);
    }

    public T Change<T>(Func<JsonObject, T> change)
    {
        lock (sync)
            return change(Data);
    }

    /// <summary>
    /// The top-level section of an area (e.g. "weather"), created empty when the data file has none.
    /// Call it inside Read/Change.
    /// </summary>
    public JsonObject Section(string name)
    {
        lock (sync)
        {
            if (Data[name] is JsonObject section)
                return section;
            section = new JsonObject();
            Data[name] = section;
            return section;
        }
    }
}
