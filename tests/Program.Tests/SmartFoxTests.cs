/*
 * Runs Module1's SmartFox client functions against a SmartFoxServer.exe process started under mono
 * on a free local port, and collects the lines it prints so tests can confirm what reached it. The
 * client is a 20-byte native block. It is reset before each test and deleted in Dispose after the
 * server is killed. Results come back through replay's receiver as "method text" strings, and
 * waitFor keeps calling fixedUpdate until the expected ones arrive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Sfs2X.Entities.Data;
using sfs;
using Xunit;

/// <summary>
/// Module1's client bridge against the server stand-in, started with zone "Test".
/// </summary>
public unsafe class SmartFoxTests : IDisposable
{
    private readonly Process server;
    private readonly List<string> printed = new List<string>();
    private readonly List<string> delivered = new List<string>();
    private int port = freePort();
    private readonly SFSClient* client = (SFSClient*)Module1.@new(20u);

    public SmartFoxTests()
    {
        string exe = Path.Combine(Path.GetDirectoryName(typeof(SmartFoxTests).Assembly.Location), "SmartFoxServer.exe");
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " Test");
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        server = Process.Start(start);
        server.OutputDataReceived += (sender, e) =>
        {
            lock (printed)
            {
                printed.Add(e.Data);
            }
        };
        server.BeginOutputReadLine();
        Module1.resetClient(client);
        // The server prints a line starting with "listening" once it accepts connections, and the
        // tests connect only after that.
        waitFor(() => serverPrinted("listening"));
        replay.receiver = (method, text) => delivered.Add(method + " " + text);
        *(float*)((byte*)client + 16) = 0f;
    }

    public void Dispose()
    {
        server.Kill();
        server.WaitForExit();
        Module1.delete(client);
    }

    [Fact]
    public void loginAndRequestRoundTripWithParameters()
    {
        connectAndLogin("player", "Test");
        Assert.Contains("2 Connected", delivered);
        Assert.Contains("3 Logged in as player", delivered);

        SFSObject parameters = SFSObject.NewInstance();
        parameters.PutUtfString("key", "a b");
        parameters.PutInt("frame", 7);
        // The wrapper's first int carries a GCHandle to the managed SFSObject; the handle is freed
        // as soon as send returns.
        GCHandle handle = GCHandle.Alloc(parameters);
        SFSObjectWrapper wrapper;
        *(int*)&wrapper = (int)GCHandle.ToIntPtr(handle);
        send("move", &wrapper);
        handle.Free();
        // The float at offset 16, zeroed in the constructor, is expected to read 0.001 after one
        // send.
        Assert.Equal(0.001f, *(float*)((byte*)client + 16));
        // The pairs keep the order they were put in, so both the delivery and the server line read
        // "key=a b, frame=7".
        waitFor(() => delivered.Contains("2 move: key=a b, frame=7"));
        Assert.True(serverPrinted("request move from player, parameters: key=a b, frame=7"));

        Module1.keepAlive(client);
        Module1.leaveRoom(client);
        Module1.logout(client);
        waitFor(() => delivered.Contains("3 Logged out"));
        Assert.True(serverPrinted("request keepAlive from player"));
        Assert.True(serverPrinted("leave room player"));

        Module1.disconnect(client);
        waitFor(() => delivered.Contains("2 Connection lost: manual") && serverPrinted("disconnected player"));
    }

    [Fact]
    public void loginToAnotherZoneFails()
    {
        connectAndLogin("player", "Elsewhere");
        waitFor(() => delivered.Contains("3 Login failed: Zone Elsewhere does not exist"));
        Module1.disconnect(client);
    }

    [Fact]
    public void resetClientDisconnectsTheClientItReplaces()
    {
        connectAndLogin("first", "Test");
        // Resetting a connected client is expected to disconnect it, which the server reports.
        Module1.resetClient(client);
        waitFor(() => serverPrinted("disconnected first"));
        Module1.disconnect(client);
    }

    [Fact]
    public void connectionFailureShowsWhenNoServerListens()
    {
        port = freePort();
        connectAndLogin("player", "Test");
        // With nothing listening on the fresh port, the connection failure is the only delivery,
        // and the login adds none.
        Assert.Contains("Connection failed", delivered[0]);
        Assert.Single(delivered);
    }

    private void connectAndLogin(string user, string zone)
    {
        std.NativeStringBuffer host, name, password, zoneName;
        assign(&host, "127.0.0.1");
        assign(&name, user);
        assign(&password, "");
        assign(&zoneName, zone);
        Module1.connect(client, &host, port);
        Module1.login(client, &name, &password, &zoneName, null);
        Module1.fixedUpdate(client, null);
        // Waits for the connection and login deliveries, or for any failure, which the failing
        // tests depend on.
        waitFor(() => delivered.Count >= 2 || delivered.Exists(text => text.Contains("failed")));
    }

    private void send(string request, SFSObjectWrapper* parameters)
    {
        std.NativeStringBuffer name;
        assign(&name, request);
        Module1.send(client, &name, parameters);
    }

    private void waitFor(Func<bool> condition)
    {
        Stopwatch waited = Stopwatch.StartNew();
        while (!condition())
        {
            // Fails after ten seconds and lists everything delivered so far; each round calls
            // fixedUpdate and then sleeps 10 ms.
            Assert.True(waited.ElapsedMilliseconds < 10000, "timed out; delivered: " + string.Join(" | ", delivered));
            Module1.fixedUpdate(client, null);
            Thread.Sleep(10);
        }
    }

    private bool serverPrinted(string start)
    {
        lock (printed)
        {
            // Lines are matched by prefix; null lines, which OutputDataReceived passes when the
            // output ends, are skipped.
            return printed.Exists(line => line != null && line.StartsWith(start));
        }
    }

    private static void assign(std.NativeStringBuffer* s, string text)
    {
        byte[] chars = Encoding.UTF8.GetBytes(text);
        fixed (byte* first = chars)
        {
            std.NativeStringBuffer.assign(s, (sbyte*)first, (uint)chars.Length);
        }
    }

    private static int freePort()
    {
        // Port 0 lets the OS pick a free port, which is read back and released for the server or
        // for the connection-failure test.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
