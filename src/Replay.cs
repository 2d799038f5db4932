using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using SmartFoxClient;

/// <summary>
/// How a replay method, or the whole replay in the global slot, behaves.
/// </summary>
public enum ReplayMode
{
    Idle,
    Recording,
    Full,
    FakeClient,
    FakeServer,
    FilterClient,
    FilterServer
}

/// <summary>
/// The kind of session a replay belongs to.
/// </summary>
public enum ReplayDevMode
{
    QA,
    Automated,
    Manual,
    NoDBBackup
}

/// <summary>
/// The replay platform: records the events of a session with their frames, writes them to an XML
/// log, and plays a log back at the frames it was recorded at.
/// </summary>
public static class replay
{
    /// <summary>
    /// Indices of the methods in NativePlatform.replayModeOverride.
    /// </summary>
    public const int GlobalMethod = 0;
    public const int InputMethod = 1;
    public const int NetworkMethod = 2;
    public const int AuthMethod = 3;

    /// <summary>
    /// The state that the Replay window reads and writes.
    /// </summary>
    public class NativePlatform
    {
        public static NativePlatform instance = new NativePlatform();

        public ReplayDevMode devMode;

        /// <summary>
        /// The global mode, then the override of each method; Idle means no override.
        /// </summary>
        public ReplayMode[] replayModeOverride = new ReplayMode[5];

        /// <summary>
        /// Frames run by the frame loop, and the frame at which the running session started.
        /// </summary>
        public int clock;
        public int savedClock;

        public int mainWindowWidth;
    }

    /// <summary>
    /// One posted event and the session frame it was posted at.
    /// </summary>
    private class Event
    {
        public int frame;
        public int method;
        public string text;
    }

    /// <summary>
    /// Receives every event, live or replayed: the game window.
    /// </summary>
    public static Action<int, string> receiver;

    private static unsafe WindowHandle* window;

    private static string recordPath;
    private static bool[] recordedMethods;
    private static List<Event> events;

    private static List<Event> playback;
    private static int playbackFrames;
    private static int playbackCursor;

    public static unsafe void show(WindowHandle* handle)
    {
        window = handle;
    }

    /**
     *   Stops a running session and forgets the window.
     **/
    public static unsafe void hide(WindowHandle* handle)
    {
        stop();
        window = null;
    }

    /**
     *   Starts recording the given methods into the file at path.
     **/
    public static unsafe void record(std.NativeStringBuffer* path, bool input, bool network, bool auth)
    {
        NativePlatform platform = NativePlatform.instance;
        recordPath = ManagedUtilities.ConvertToManagedString(path);
        recordedMethods = new bool[] { false, input, network, auth };
        events = new List<Event>();
        platform.savedClock = platform.clock;
        platform.replayModeOverride[GlobalMethod] = ReplayMode.Recording;
    }

    /**
     *   Plays the log at path from the next frame on, in the mode of the global slot.
     *   A log that cannot be read starts nothing and leaves the global slot Idle.
     **/
    public static unsafe void play(std.NativeStringBuffer* path)
    {
        NativePlatform platform = NativePlatform.instance;
        List<Event> loaded = new List<Event>();
        try
        {
            XmlDocument log = new XmlDocument();
            log.Load(ManagedUtilities.ConvertToManagedString(path));
            XmlElement root = log.DocumentElement;
            if (root.Name != "replay")
            {
                throw new XmlException("Not a replay log");
            }
            playbackFrames = int.Parse(root.GetAttribute("frames"), CultureInfo.InvariantCulture);
            foreach (XmlElement element in root.GetElementsByTagName("event"))
            {
                Event loadedEvent = new Event();
                loadedEvent.frame = int.Parse(element.GetAttribute("frame"), CultureInfo.InvariantCulture);
                loadedEvent.method = int.Parse(element.GetAttribute("method"), CultureInfo.InvariantCulture);
                loadedEvent.text = element.InnerText;
                loaded.Add(loadedEvent);
            }
        }
        catch (Exception e) when (e is XmlException || e is FormatException || e is System.IO.IOException || e is UnauthorizedAccessException)
        {
            Console.Error.WriteLine("replay: cannot play " + ManagedUtilities.ConvertToManagedString(path) + ": " + e.Message);
            platform.replayModeOverride[GlobalMethod] = ReplayMode.Idle;
            return;
        }
        playback = loaded;
        playbackCursor = 0;
        platform.savedClock = platform.clock;
        Module1.updateReplayMethods(null);
    }

    /**
     *   Ends the running session; a recording is written to its file.
     **/
    public static void stop()
    {
        NativePlatform platform = NativePlatform.instance;
        if (events != null)
        {
            XmlDocument log = new XmlDocument();
            XmlElement root = log.CreateElement("replay");
            root.SetAttribute("devMode", platform.devMode.ToString());
            root.SetAttribute("frames", (platform.clock - platform.savedClock).ToString(CultureInfo.InvariantCulture));
            foreach (Event recorded in events)
            {
                XmlElement element = log.CreateElement("event");
                element.SetAttribute("frame", recorded.frame.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute("method", recorded.method.ToString(CultureInfo.InvariantCulture));
                element.InnerText = recorded.text;
                root.AppendChild(element);
            }
            log.AppendChild(root);
            log.Save(recordPath);
            events = null;
        }
        playback = null;
        platform.replayModeOverride[GlobalMethod] = ReplayMode.Idle;
    }

    /**
     *   Posts an event of a method: it is recorded when its method is, and goes to the receiver.
     **/
    public static void post(int method, string text)
    {
        NativePlatform platform = NativePlatform.instance;
        if (events != null && recordedMethods[method])
        {
            Event posted = new Event();
            posted.frame = platform.clock - platform.savedClock;
            posted.method = method;
            posted.text = text;
            events.Add(posted);
        }
        deliver(method, text);
    }

    /**
     *   Runs one frame: the clock moves on, then the events of the frame are played back.
     **/
    public static void tick()
    {
        NativePlatform platform = NativePlatform.instance;
        platform.clock++;
        if (playback == null)
        {
            return;
        }
        int frame = platform.clock - platform.savedClock;
        while (playbackCursor < playback.Count && playback[playbackCursor].frame <= frame)
        {
            Event played = playback[playbackCursor++];
            if (methodMode(played.method) != ReplayMode.Idle)
            {
                deliver(played.method, played.text);
            }
        }
        if (frame > playbackFrames)
        {
            playback = null;
            platform.replayModeOverride[GlobalMethod] = ReplayMode.Idle;
        }
    }

    /**
     *   The mode of a method: its override, or the global mode where the override is Idle.
     **/
    private static ReplayMode methodMode(int method)
    {
        ReplayMode[] modes = NativePlatform.instance.replayModeOverride;
        return modes[method] != ReplayMode.Idle ? modes[method] : modes[GlobalMethod];
    }

    private static void deliver(int method, string text)
    {
        if (receiver != null)
        {
            receiver(method, text);
        }
    }
}
