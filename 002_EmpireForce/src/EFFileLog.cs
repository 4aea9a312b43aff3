using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes a battle's course to a file (battle.log while fighting, replay.log while replaying), so
/// the two can be compared when a replay goes another way than the battle did.
/// </summary>
public class EFFileLog
{
    private static EFFileLog _instance;
    public static EFFileLog instance
    {
        get
        {
            if (_instance == null)
                _instance = new EFFileLog();
            return _instance;
        }
    }

    private StreamWriter mWriter;

    public void StartBattle()
    {
        Open("battle.log");
    }

    public void EndBattle()
    {
        Close();
    }

    public void StartReplay()
    {
        Open("replay.log");
    }

    public void EndReplay()
    {
        Close();
    }

    /// <summary>
    /// One line of the log being written (objects' states at the end of a battle); nothing when no
    /// battle is logged.
    /// </summary>
    public void Write(string line)
    {
        if (mWriter != null)
            mWriter.WriteLine(line);
    }

    void Open(string name)
    {
        Close();
        try
        {
            string dir = Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            mWriter = new StreamWriter(Path.Combine(dir, name), false);
            BattleData battle = XCPlayerManager.instance.battleData;
            mWriter.WriteLine("battle " + battle.BattleID + " seed " + RandomManager.instance.seed + " start " + EFGlobal.ServerTimeStamp);
        }
        catch (Exception e)
        {
            Debug.LogWarning("EFFileLog: " + e.Message);
            mWriter = null;
        }
    }

    void Close()
    {
        if (mWriter == null)
            return;
        mWriter.WriteLine("end " + EFGlobal.ServerTimeStamp);
        mWriter.Close();
        mWriter = null;
    }
}
