// The start of 002_Lanvafen in place of Unity's player: loads the first scene (Resources/Start), runs frames and reads typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Commands, one a line: click PATH, type PATH TEXT, scroll PATH DELTA, drag PATH X Y (to that screen point), key KEY[+KEY] [down|up], mouse X Y [down|up|move] [right], wait SECONDS, show [PATH], close (the window's close button), quit.
/// PATH is a scene path such as UIRoot/UIForward/HomeLoginView(Clone)/Login (Name#N: the N-th child of that name). Each start loads the program's classes afresh,
/// as a new process would, so one process can start it again.
/// </summary>
public class Player
{
    const float FrameTime = 1f / 30f;
    static readonly string[] StartObjects = { "UIRoot", "EventSystem", "Main", "2D", "Views", "Homes" };

    TextWriter output;
    GameObject[] scene;
    Backend.Server server;
    MeterListener meters;
    long requests;
    bool stopped;
    Func<string, bool> execute;
    Func<string> plan;
    Action stop;

    public static void Main(string[] args)
    {
        Start(args, Console.Out).Run(Console.In);
    }

    /// <summary>
    /// --api URL points the program at a server (else the server stand-in starts on a free port), --data DIR holds its stored
    /// data (else a folder in the temp folder), --entry NAME takes the start object Main from Start/NAME (Sample: the sample-plan
    /// preview, Debug: the debug start); the other arguments are the program's own (/o plan.m3d). Returns once the start is idle.
    /// </summary>
    public static Player Start(string[] args, TextWriter output)
    {
        if (AssemblyLoadContext.GetLoadContext(typeof(Player).Assembly) != AssemblyLoadContext.Default)
            return Boot(args, output);
        Isolated context = new Isolated(Path.GetDirectoryName(typeof(Player).Assembly.Location));
        object inner = context.LoadFromAssemblyPath(typeof(Player).Assembly.Location).GetType("Player").GetMethod("Start").Invoke(null, new object[] { args, output });
        return new Player
        {
            execute = (Func<string, bool>)Delegate.CreateDelegate(typeof(Func<string, bool>), inner, "Execute"),
            plan = (Func<string>)Delegate.CreateDelegate(typeof(Func<string>), inner, "Plan"),
            stop = () => { inner.GetType().GetMethod("Stop").Invoke(inner, null); context.Unload(); }
        };
    }

    static Player Boot(string[] args, TextWriter output)
    {
        Player player = new Player { output = output };
        string api = null, data = Path.Combine(Path.GetTempPath(), "Lanvafen"), entry = "Main";
        List<string> own = new List<string> { Environment.GetCommandLineArgs()[0] };
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--api" && i + 1 < args.Length) api = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--entry" && i + 1 < args.Length) entry = args[++i];
            else own.Add(args[i]);
        }
        // Driver reads the program's arguments from Environment.GetCommandLineArgs().
        typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, own.ToArray());
        Application.dataPath = typeof(Player).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "LanvafenFolder").Value;
        Application.persistentDataPath = Path.Combine(data, "persistent");
        Application.temporaryCachePath = Path.Combine(data, "cache");
        if (api == null)
        {
            player.server = new Backend.Server();
            api = player.server.Start();
        }
        player.meters = new MeterListener();
        player.meters.InstrumentPublished = (instrument, listener) =>
        {
            if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                listener.EnableMeasurementEvents(instrument);
        };
        player.meters.SetMeasurementEventCallback<long>((instrument, value, tags, state) => Interlocked.Add(ref player.requests, value));
        player.meters.Start();
        Driver driver = Resources.Load<Driver>("Start/" + entry);
        if (driver != null) driver.address = api;
        player.scene = Engine.LoadScene(StartObjects.Select(name => Resources.Load<GameObject>("Start/" + (name == "Main" ? entry : name))).ToArray());
        player.Settle();
        return player;
    }

    /// <summary>
    /// Carries out the commands, one a line, until quit or the program's end.
    /// </summary>
    public void Run(TextReader commands)
    {
        string line;
        while ((line = commands.ReadLine()) != null && Execute(line))
        {
        }
        Stop();
    }

    /// <summary>
    /// Carries out one command, then runs frames until the program is idle; false once the program has ended.
    /// </summary>
    public bool Execute(string command)
    {
        if (execute != null)
        {
            bool on = execute(command);
            if (!on) Stop();
            return on;
        }
        if (stopped) return false;
        string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        try
        {
            switch (words.Length > 0 ? words[0] : string.Empty)
            {
                case "":
                    break;
                case "click":
                    Check(HostPointer.Click(Find(rest), Tick), command);
                    break;
                case "scroll":
                    int cut = rest.LastIndexOf(' ');
                    Check(HostPointer.Scroll(Find(rest.Substring(0, cut)), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture)), command);
                    break;
                case "drag":
                    string[] to = rest.Split(' ');
                    Check(HostPointer.Drag(Find(to[0]), new Vector2(float.Parse(to[1], CultureInfo.InvariantCulture), float.Parse(to[2], CultureInfo.InvariantCulture)), 5), command);
                    break;
                case "type":
                    string[] pair = rest.Split(new[] { ' ' }, 2);
                    Check(HostPointer.Type(Find(pair[0]), pair.Length > 1 ? pair[1] : string.Empty), command);
                    break;
                case "key":
                    string[] held = rest.Split(' ');
                    KeyCode[] keys = held[0].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                    if (held.Length > 1) Hold(keys, held[1] == "down");
                    else Press(keys);
                    break;
                case "mouse":
                    Mouse(rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "wait":
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show(rest);
                    break;
                case "close":
                    Application.Quit();
                    break;
                case "quit":
                    Stop();
                    return false;
                default:
                    output.WriteLine("unknown command: " + command);
                    break;
            }
        }
        catch (Exception e)
        {
            // A wrong command (a script's exception in an event handler is logged by the engine, as Unity does).
            output.WriteLine("failed: " + command + ": " + e);
        }
        Settle();
        if (Application.isQuitRequested) Stop();
        return !stopped;
    }

    /// <summary>
    /// The plan open in the editor (HousePlanHelper.Plan) as JSON; null with none.
    /// </summary>
    public string Plan()
    {
        if (plan != null) return plan();
        return HousePlanHelper.Plan == null ? null : LitJson.JsonMapper.ToJson(HousePlanHelper.Plan);
    }

    /// <summary>
    /// Ends the program: its objects are destroyed (OnDisable, OnDestroy) and the server stand-in it started stops.
    /// </summary>
    public void Stop()
    {
        if (stopped) return;
        stopped = true;
        if (stop != null)
        {
            stop();
            return;
        }
        Engine.Reset();
        meters.Dispose();
        if (server != null) server.Stop();
        output.Flush();
    }

    // PATH as GameObject.Find takes it, where a name may end in #N: the N-th active child of that name (from 1).
    static GameObject Find(string path)
    {
        int mark = path.IndexOf('#'), cut = path.LastIndexOf('/', Math.Max(mark, 0));
        if (mark < 0 || cut < 0) return GameObject.Find(path);
        GameObject at = GameObject.Find(path.Substring(0, cut));
        foreach (string[] part in path.Substring(cut + 1).Split('/').Select(p => p.Split('#')))
            at = at == null ? null : at.transform.Cast<Transform>().Where(t => t.name == part[0] && t.gameObject.activeSelf)
                .Select(t => t.gameObject).ElementAtOrDefault(part.Length > 1 ? int.Parse(part[1]) - 1 : 0);
        return at;
    }

    void Check(bool done, string command)
    {
        if (!done) output.WriteLine("no such active object: " + command);
    }

    // The keys go down together in one frame and up in the next; a lone key of a character also types it.
    void Press(KeyCode[] keys)
    {
        foreach (KeyCode key in keys) Input.SetKey(key, true);
        if (keys.Length == 1 && (int)keys[0] < 128) Input.SetInputString(((char)keys[0]).ToString());
        Tick();
        foreach (KeyCode key in keys.Reverse()) Input.SetKey(key, false);
        Tick();
    }

    // The keys go down (held until a later "up") or up.
    void Hold(KeyCode[] keys, bool down)
    {
        foreach (KeyCode key in keys) Input.SetKey(key, down);
        Tick();
    }

    // Moves the mouse to a screen point (pixels from the lower left), pressing or releasing the left (or, with "right", the right) button there.
    void Mouse(string[] words)
    {
        Input.SetMousePosition(new Vector3(float.Parse(words[0], CultureInfo.InvariantCulture), float.Parse(words[1], CultureInfo.InvariantCulture), 0f));
        if (words.Length > 2 && words[2] != "move") Input.SetMouseButton(words.Length > 3 && words[3] == "right" ? 1 : 0, words[2] == "down");
        Tick();
    }

    void Wait(float seconds)
    {
        for (float t = 0f; t < seconds && !Application.isQuitRequested; t += FrameTime) Tick();
    }

    // Frames until no HTTP request has been in flight for five frames in a row, ten seconds at most.
    void Settle()
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int quiet = 0; quiet < 5 && clock.Elapsed.TotalSeconds < 10 && !Application.isQuitRequested; )
        {
            Tick();
            quiet = Interlocked.Read(ref requests) > 0 ? 0 : quiet + 1;
        }
    }

    // One frame, at the frame rate in real time.
    void Tick()
    {
        long start = Stopwatch.GetTimestamp();
        Engine.Tick(FrameTime);
        TimeSpan left = TimeSpan.FromSeconds(FrameTime) - Stopwatch.GetElapsedTime(start);
        if (left > TimeSpan.Zero) Thread.Sleep(left);
    }

    void Show(string path)
    {
        GameObject[] tops = path.Length == 0 ? scene : new[] { GameObject.Find(path) };
        if (tops[0] == null) output.WriteLine("no such active object: " + path);
        else foreach (GameObject top in tops) Print(top.transform, 0);
    }

    // An active object a line, under its parent, with its text or its input field's text.
    void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        StringBuilder line = new StringBuilder().Append(' ', depth * 2).Append(t.name);
        Text text = t.GetComponent<Text>();
        InputField field = t.GetComponent<InputField>();
        if (text != null && !string.IsNullOrEmpty(text.text)) line.Append(" \"").Append(text.text).Append('"');
        if (field != null) line.Append(" [").Append(field.text).Append(']');
        output.WriteLine(line);
        foreach (Transform child in t) Print(child, depth + 1);
    }

    // Loads the program's assemblies anew from its folder, so their static state starts as in a new process.
    sealed class Isolated : AssemblyLoadContext
    {
        readonly string folder;

        public Isolated(string folder) : base("Player", true)
        {
            this.folder = folder;
        }

        protected override Assembly Load(AssemblyName name)
        {
            string file = Path.Combine(folder, name.Name + ".dll");
            return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
        }
    }
}
