// Stand-in for the Swrve SDK's Unity component (SwrveComponent and Swrve.SwrveAppStore; the SDK is not
// served). In Swrve, the component queues a user's named events, user property updates and session
// starts and ends, and uploads them in batches to Swrve's servers, by itself as they occur or when
// told to; FlushToDisk saves what is still queued to a cache on the device that the next send takes
// along. What it does here: the same queue, and "sending" appends each event as one JSON line to
// <persistentDataPath>/swrve.txt: {"user":…,"app_id":…,"app_version":…,"app_store":"apple"|"google",
// "type":"event"|"user"|"session_start"|"session_end","time":<Unix ms, UTC, when it was queued>, then
// "name" and "payload" of a named event or "attributes" of a user update}. Nothing is sent before Init
// (it gives the app, the key and the user): events wait in the queue. After Init the queue goes out
// by itself each frame (Update) unless auto-send is paused, and at every SendQueuedEvents.
// FlushToDisk moves the queued events to <persistentDataPath>/swrve-queue.txt (one JSON line each), and
// the next send takes them from there first, so they also survive a restart. Sending is synchronous,
// so no event is ever in flight and FlushToDisk's flag changes nothing. Init wants a positive app id
// and an API key, as the SDK does; the key is not used further (nothing is uploaded).
// Left out: the upload and its retries, Swrve's campaigns, messages, push, resources, the device
// information event, starting on its own (InitialiseOnStart is kept but there are no inspector
// settings to start from), the MAC address hash (AutomaticallySendMacAddressMD5 is kept, no hash is
// sent), sequence numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Swrve
{
    public enum SwrveAppStore
    {
        AppleAppStore,
        GooglePlay
    }
}

public class SwrveComponent : MonoBehaviour
{
    private const string SentFile = "swrve.txt";
    private const string CacheFile = "swrve-queue.txt";

    private static readonly JsonSerializerOptions CacheJson = new JsonSerializerOptions
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    public bool InitialiseOnStart = true;
    public bool AutomaticallySendMacAddressMD5 = true;
    public int GameId;
    public string AppVersion;

    private bool initialised;
    private bool autoSend = true;
    private Swrve.SwrveAppStore appStore;
    private readonly List<QueuedEvent> queue = new List<QueuedEvent>();

    /// <summary>One queued event, as it is kept in the cache file.</summary>
    private sealed class QueuedEvent
    {
        public string type { get; set; }
        public long time { get; set; }
        public string name { get; set; }
        public Dictionary<string, string> payload { get; set; }
        public Dictionary<string, string> attributes { get; set; }
    }

    /// <summary>The user the events are sent for; a new value applies to every later send.</summary>
    public string UserId { get; set; }

    public void Init(int appId, string apiKey, string userId, Swrve.SwrveAppStore store)
    {
        if (appId <= 0) throw new ArgumentException("The app id must be a positive number", "appId");
        if (string.IsNullOrEmpty(apiKey)) throw new ArgumentException("The API key has not been specified", "apiKey");
        GameId = appId;
        UserId = userId;
        appStore = store;
        initialised = true;
    }

    public void NamedEvent(string name, Dictionary<string, string> payload)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError("Swrve: a named event needs a name");
            return;
        }
        Queue(new QueuedEvent { type = "event", name = name, payload = Copy(payload) });
    }

    public void UserUpdate(Dictionary<string, string> attributes)
    {
        Queue(new QueuedEvent { type = "user", attributes = Copy(attributes) });
    }

    public void SessionStart()
    {
        Queue(new QueuedEvent { type = "session_start" });
    }

    public void SessionEnd()
    {
        Queue(new QueuedEvent { type = "session_end" });
    }

    public void PauseAutoSend()
    {
        autoSend = false;
    }

    public void ResumeAutoSend()
    {
        autoSend = true;
    }

    /// <summary>After Init: the cached events, then the queued ones, go out; before it nothing happens.</summary>
    public void SendQueuedEvents()
    {
        if (!initialised) return;
        string cachePath = Path.Combine(Application.persistentDataPath, CacheFile);
        var outgoing = new List<QueuedEvent>();
        if (File.Exists(cachePath))
        {
            foreach (var line in File.ReadAllLines(cachePath))
            {
                if (line.Length > 0) outgoing.Add(JsonSerializer.Deserialize<QueuedEvent>(line, CacheJson));
            }
        }
        outgoing.AddRange(queue);
        if (outgoing.Count == 0) return;
        var text = new StringBuilder();
        foreach (var e in outgoing)
        {
            text.Append(SentLine(e)).Append('\n');
        }
        File.AppendAllText(Path.Combine(Application.persistentDataPath, SentFile), text.ToString());
        File.Delete(cachePath);
        queue.Clear();
    }

    /// <summary>Moves the queued events to the cache file, which the next send empties.</summary>
    public void FlushToDisk(bool saveEventsBeingSent)
    {
        if (queue.Count == 0) return;
        var text = new StringBuilder();
        foreach (var e in queue)
        {
            text.Append(JsonSerializer.Serialize(e, CacheJson)).Append('\n');
        }
        File.AppendAllText(Path.Combine(Application.persistentDataPath, CacheFile), text.ToString());
        queue.Clear();
    }

    private void Update()
    {
        if (initialised && autoSend && queue.Count > 0) SendQueuedEvents();
    }

    private void Queue(QueuedEvent e)
    {
        e.time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        queue.Add(e);
    }

    private static Dictionary<string, string> Copy(Dictionary<string, string> values)
    {
        return values == null ? new Dictionary<string, string>() : new Dictionary<string, string>(values);
    }

    private string SentLine(QueuedEvent e)
    {
        var buffer = new MemoryStream();
        using (var json = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            json.WriteStartObject();
            json.WriteString("user", UserId);
            json.WriteNumber("app_id", GameId);
            json.WriteString("app_version", AppVersion);
            json.WriteString("app_store", appStore == Swrve.SwrveAppStore.GooglePlay ? "google" : "apple");
            json.WriteString("type", e.type);
            json.WriteNumber("time", e.time);
            if (e.name != null) json.WriteString("name", e.name);
            if (e.payload != null) WriteMap(json, "payload", e.payload);
            if (e.attributes != null) WriteMap(json, "attributes", e.attributes);
            json.WriteEndObject();
        }
        return Encoding.UTF8.GetString(buffer.ToArray());
    }

    private static void WriteMap(Utf8JsonWriter json, string property, Dictionary<string, string> values)
    {
        json.WriteStartObject(property);
        foreach (var pair in values)
        {
            json.WriteString(pair.Key, pair.Value);
        }
        json.WriteEndObject();
    }
}
