// Stand-in: the game and its engine. A plain window where the game renders, listing the last events
// it was given, and the 60 Hz frame loop that ticks the replay platform and the SmartFox client.
// Each key typed in the window is posted as an Input event and sent to the server as request "key".
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Sfs2X.Entities.Data;
using sfs;
using std;

internal class Game : Form
{
    private const int FramesPerKeepAlive = 180;
    private const int EventsShown = 20;

    private static readonly string[] methodNames = { "Global", "Input", "Network", "Auth" };

    private readonly ListBox eventList = new ListBox();
    private readonly Timer frameTimer = new Timer();
    private readonly unsafe SFSClient* client;

    /**
     *   Opens the window, starts the frame loop, and connects and logs in with
     *   [host] [port] [user] [zone] from the command line.
     **/
    public unsafe Game(string[] args)
    {
        Text = "Game";
        StartPosition = FormStartPosition.Manual;
        Location = new Point(0, 0);
        ClientSize = new Size(640, 480);
        KeyPreview = true;
        eventList.Dock = DockStyle.Fill;
        Controls.Add(eventList);
        KeyPress += keyTyped;
        FormClosed += closed;
        replay.NativePlatform.instance.mainWindowWidth = Width;
        replay.receiver = showEvent;

        client = (SFSClient*)Module1.@new((uint)sizeof(SFSClient));
        *(float*)((byte*)client + 16) = 0f;
        NativeStringBuffer host, user, password, zone;
        setString(&host, args.Length > 0 ? args[0] : "localhost");
        setString(&user, args.Length > 2 ? args[2] : "tester");
        setString(&password, "");
        setString(&zone, args.Length > 3 ? args[3] : "Replay");
        Module1.resetClient(client);
        Module1.connect(client, &host, args.Length > 1 ? int.Parse(args[1]) : 9933);
        Module1.login(client, &user, &password, &zone, null);
        Module1.destroyString(&host, 0u);
        Module1.destroyString(&user, 0u);
        Module1.destroyString(&password, 0u);
        Module1.destroyString(&zone, 0u);

        frameTimer.Interval = 1000 / 60;
        frameTimer.Tick += frame;
        frameTimer.Start();
    }

    private unsafe void frame(object sender, EventArgs e)
    {
        replay.tick();
        Module1.fixedUpdate(client, null);
        if (replay.NativePlatform.instance.clock % FramesPerKeepAlive == 0)
        {
            Module1.keepAlive(client);
        }
    }

    private unsafe void keyTyped(object sender, KeyPressEventArgs e)
    {
        string key = e.KeyChar.ToString();
        replay.post(replay.InputMethod, key);
        SFSObject parameters = SFSObject.NewInstance();
        parameters.PutUtfString("key", key);
        parameters.PutInt("frame", replay.NativePlatform.instance.clock);
        GCHandle handle = GCHandle.Alloc(parameters);
        SFSObjectWrapper wrapper;
        *(int*)&wrapper = (int)GCHandle.ToIntPtr(handle);
        NativeStringBuffer request;
        setString(&request, "key");
        Module1.send(client, &request, &wrapper);
        Module1.destroyString(&request, 0u);
        handle.Free();
        e.Handled = true;
    }

    private unsafe void closed(object sender, FormClosedEventArgs e)
    {
        frameTimer.Stop();
        Module1.leaveRoom(client);
        Module1.logout(client);
        Module1.disconnect(client);
    }

    private void showEvent(int method, string text)
    {
        eventList.Items.Add(methodNames[method] + ": " + text);
        while (eventList.Items.Count > EventsShown)
        {
            eventList.Items.RemoveAt(0);
        }
        eventList.TopIndex = eventList.Items.Count - 1;
    }

    private static unsafe void setString(NativeStringBuffer* s, string text)
    {
        byte[] chars = Encoding.UTF8.GetBytes(text);
        fixed (byte* first = chars)
        {
            NativeStringBuffer.assign(s, (sbyte*)first, (uint)chars.Length);
        }
    }
}
