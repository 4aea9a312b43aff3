// Stand-in for the game's socket server (live notices beside the HTTP API): plain TCP on 127.0.0.1,
// one JSON object per line each way. api.getSocketServer gives its port and a one-time ticket; the
// client logs in with {"cmd":"login","ticket"}, opens and closes the city war map with
// {"cmd":"openCityMap"} / {"cmd":"closeCityMap"}, and while it is open gets
// {"cmd":"city","id","power","defense","battle"} whenever a city's holder, defence or battle changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public static partial class GameServer
{
    class SocketClient
    {
        public TcpClient Tcp;
        public StreamWriter Writer;
        public GameServerPlayer Player;
        public bool CityMapOpen;
    }

    static TcpListener sSocketListener;
    static readonly List<SocketClient> sSocketClients = new List<SocketClient>();
    static readonly Dictionary<string, GameServerPlayer> sSocketTickets = new Dictionary<string, GameServerPlayer>();

    [Api("api.getSocketServer")]
    private static void ApiGetSocketServer(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        if (sSocketListener == null)
        {
            sSocketListener = new TcpListener(IPAddress.Loopback, 0);
            sSocketListener.Start();
            Thread t = new Thread(AcceptSockets);
            t.IsBackground = true;
            t.Start();
        }
        string ticket = Guid.NewGuid().ToString("N");
        sSocketTickets[ticket] = player;
        res["code"] = 0;
        res["port"] = ((IPEndPoint)sSocketListener.LocalEndpoint).Port;
        res["ticket"] = ticket;
    }

    static void AcceptSockets()
    {
        while (true)
        {
            TcpClient tcp;
            try { tcp = sSocketListener.AcceptTcpClient(); }
            catch (Exception) { return; }
            Thread t = new Thread(() => ServeSocket(tcp));
            t.IsBackground = true;
            t.Start();
        }
    }

    static void ServeSocket(TcpClient tcp)
    {
        SocketClient client = new SocketClient();
        client.Tcp = tcp;
        try
        {
            NetworkStream stream = tcp.GetStream();
            client.Writer = new StreamWriter(stream, new UTF8Encoding(false));
            client.Writer.AutoFlush = true;
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                using (JsonDocument doc = JsonDocument.Parse(line))
                {
                    JsonElement msg = doc.RootElement;
                    string cmd = Str(msg, "cmd");
                    lock (Sync)
                    {
                        if (cmd == "login")
                        {
                            GameServerPlayer p;
                            string ticket = Str(msg, "ticket") ?? "";
                            if (client.Player != null || !sSocketTickets.TryGetValue(ticket, out p))
                                break;
                            sSocketTickets.Remove(ticket);
                            client.Player = p;
                            sSocketClients.Add(client);
                            client.Writer.WriteLine("{\"cmd\":\"login\",\"code\":0}");
                        }
                        else if (client.Player == null)
                        {
                            break;
                        }
                        else if (cmd == "openCityMap" || cmd == "closeCityMap")
                        {
                            client.CityMapOpen = cmd == "openCityMap";
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        lock (Sync)
        {
            sSocketClients.Remove(client);
        }
        tcp.Close();
    }

    /// <summary>
    /// Tells every client with the city war map open the city's state now.
    /// </summary>
    static void CwNotifyCity(GameServerCity city)
    {
        bool battle = false;
        foreach (GameServerPlayer p in Players.Values)
            if (p.CwJoined == city.Id && p.CwPower != city.Power) battle = true;
        string line = JsonSerializer.Serialize(new Dictionary<string, object> { { "cmd", "city" }, { "id", city.Id },
            { "power", city.Power }, { "defense", city.Defense }, { "battle", battle } });
        foreach (SocketClient c in sSocketClients.ToArray())
        {
            if (!c.CityMapOpen)
                continue;
            try { c.Writer.WriteLine(line); }
            catch (Exception) { sSocketClients.Remove(c); }
        }
    }
}
