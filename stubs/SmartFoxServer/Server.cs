// Stand-in for the SmartFox server: a TCP server on 127.0.0.1 with one zone. A login to its zone
// answers with a login, any other zone with a login error; an extension request is answered with
// the same command and parameters; a logout is answered; leaving the room is only printed.
// Usage: SmartFoxServer.exe [port] [zone]   (defaults: 9933 Replay)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Entities.Data;

/// <summary>
/// Accepts each loopback client on its own background thread, which reads tab-separated text lines
/// until the stream ends and keeps that connection's user name, unlike SmartFoxServer 2X, which
/// speaks a binary protocol and runs zone extension code rather than echoing requests back.
/// </summary>
internal static class Server
{
    private static string zone;

    private static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 9933;
        zone = args.Length > 1 ? args[1] : "Replay";
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port + ", zone " + zone);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => serve(client)) { IsBackground = true }.Start();
        }
    }

    private static void serve(TcpClient client)
    {
        string user = "(not logged in)";
        try
        {
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
            writer.AutoFlush = true;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] fields = line.Split('\t');
                switch (fields[0])
                {
                    case "login":
                        print("login " + fields[1] + " to zone " + fields[3] + ", parameters: " + SFSObject.FromWire(fields[4]).GetDump());
                        if (fields[3] == zone)
                        {
                            user = fields[1];
                            writer.WriteLine("login\t" + user);
                        }
                        else
                        {
                            writer.WriteLine("loginError\tZone " + fields[3] + " does not exist");
                        }
                        break;
                    case "extension":
                        print("request " + fields[1] + " from " + user + ", parameters: " + SFSObject.FromWire(fields[2]).GetDump());
                        writer.WriteLine(line);
                        break;
                    case "logout":
                        print("logout " + user);
                        writer.WriteLine("logout");
                        break;
                    case "leaveRoom":
                        print("leave room " + user);
                        break;
                }
            }
        }
        catch (IOException)
        {
        }
        client.Close();
        print("disconnected " + user);
    }

    private static void print(string message)
    {
        lock (typeof(Server))
        {
            Console.WriteLine(message);
        }
    }
}
