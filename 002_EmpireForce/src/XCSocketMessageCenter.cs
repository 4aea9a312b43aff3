using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game's socket link (live notices beside the HTTP API): a TCP connection to the socket
/// server on the game server's host, one JSON object per line each way. It is opened when a screen
/// that wants notices opens (the city war map); the notices received are handled on the game's
/// thread by Poll.
/// </summary>
public class XCSocketMessageCenter
{
    public enum SK_STATUS
    {
        closed,
        connecting,
        normal
    }

    private static XCSocketMessageCenter _instance;
    public static XCSocketMessageCenter instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCSocketMessageCenter();
            return _instance;
        }
    }

    public SK_STATUS mStatus = SK_STATUS.closed;

    private TcpClient mTcp;
    private StreamWriter mWriter;
    private bool mCityMapOpen;
    // Lines read by the socket's thread, handled by Poll.
    private Queue<string> mReceived = new Queue<string>();

    public ExitGames.Client.Photon.PeerStateValue GetSocketStatus()
    {
        switch (mStatus)
        {
            case SK_STATUS.normal: return ExitGames.Client.Photon.PeerStateValue.Connected;
            case SK_STATUS.connecting: return ExitGames.Client.Photon.PeerStateValue.Connecting;
            default: return ExitGames.Client.Photon.PeerStateValue.Disconnected;
        }
    }

    public void OpenCityBattleMap()
    {
        mCityMapOpen = true;
        if (mStatus == SK_STATUS.closed)
            Connect();
        else if (mStatus == SK_STATUS.normal)
            Send("{\"cmd\":\"openCityMap\"}");
    }

    public void CloseCityBattleMap()
    {
        mCityMapOpen = false;
        Send("{\"cmd\":\"closeCityMap\"}");
    }

    void Connect()
    {
        mStatus = SK_STATUS.connecting;
        new EmpireForce.EvtGetSocketServer(OnSocketServer);
    }

    void OnSocketServer(int port, string ticket)
    {
        if (port == 0)
        {
            mStatus = SK_STATUS.closed;
            return;
        }
        // The socket server runs on the game server's host.
        TcpClient tcp = new TcpClient();
        try
        {
            tcp.Connect(new Uri(Config.ServerUrl).Host, port);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Socket: " + e.Message);
            mStatus = SK_STATUS.closed;
            return;
        }
        mTcp = tcp;
        mWriter = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
        mWriter.AutoFlush = true;
        Thread reader = new Thread(Read);
        reader.IsBackground = true;
        reader.Start(tcp);
        mStatus = SK_STATUS.normal;
        Send("{\"cmd\":\"login\",\"ticket\":\"" + ticket + "\"}");
        if (mCityMapOpen)
            Send("{\"cmd\":\"openCityMap\"}");
    }

    void Read(object o)
    {
        TcpClient tcp = (TcpClient)o;
        try
        {
            StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (mReceived)
                    mReceived.Enqueue(line);
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        lock (mReceived)
            mReceived.Enqueue(null);
    }

    void Send(string line)
    {
        if (mStatus != SK_STATUS.normal)
            return;
        try
        {
            mWriter.WriteLine(line);
        }
        catch (IOException)
        {
            Disconnected();
        }
    }

    void Disconnected()
    {
        mStatus = SK_STATUS.closed;
        if (mTcp != null)
            mTcp.Close();
        mTcp = null;
    }

    /// <summary>
    /// Handles the notices received since the last frame.
    /// </summary>
    public void Poll()
    {
        while (true)
        {
            string line;
            lock (mReceived)
            {
                if (mReceived.Count == 0)
                    return;
                line = mReceived.Dequeue();
            }
            if (line == null)
            {
                Disconnected();
                continue;
            }
            Hashtable msg = CustomPlugins.Json.Decode(line) as Hashtable;
            if (msg != null && (string)msg["cmd"] == "city")
                OnCity(msg);
        }
    }

    /// <summary>
    /// A city changed: its holder, defence and battle are kept, and the map redraws it.
    /// </summary>
    void OnCity(Hashtable msg)
    {
        int id = Convert.ToInt32(msg["id"]);
        CW2CityData city;
        if (!CityWar2Data.Instance.mWorlds[0].mCities.TryGetValue(id, out city))
            return;
        city.mForceID = EFUtility.ConvertServerForce(Convert.ToInt32(msg["power"]));
        city.mDefense = Convert.ToInt32(msg["defense"]);
        city.mInBattle = Convert.ToBoolean(msg["battle"]);
        CW2CityManager map = BattleChooseUI.instance != null ? BattleChooseUI.instance.m_CityWar2Root : null;
        if (map != null && map.gameObject.activeInHierarchy && map.GetCityData(id) != null)
            map.UpdateCityAppearance(id, true);
    }
}
