/*
 * Buffers debug text in memory and appends it to logs.txt under Application.dataPath when Save
 * runs. Save runs on request, from an on-screen SAVE button, and at quit or destroy, where a
 * separator line is added first. Each save empties the buffer, so a line is written at most once.
 * A RESET&DELETE button deletes the log file and drops the buffer.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DebugLogManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared at quit and destroy, so callers must null-check it.
    /// </summary>
    public static DebugLogManager Instance { get;private set; }

    FileInfo file;

    List<string> cacheLogLst = new List<string>();

    string savePath;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        savePath = Path.Combine(Application.dataPath, "logs.txt");
    }

    void OnApplicationQuit()
    {
        cacheLogLst.Add("-----------------------------------------------------");
        Save();
        Instance = null;
    }

    void OnDestroy()
    {
        cacheLogLst.Add("-----------------------------------------------------");
        Save();
        Instance = null;
    }

    void OnGUI()
    {
        int top = 10;
        int width = 100;
        int heigt = 35;
        // Buttons sit 10 pixels from the right edge; on a 1920-wide screen left is 1810, and the
        // second button starts at y 50.
        int left = Screen.width - width - 10;
        if (GUI.Button(new Rect(left, top, width, heigt), "SAVE"))
        {
            Save();
        }
        if (GUI.Button(new Rect(left, top + heigt + 5, width, heigt), "RESET&DELETE"))
        {
            Clear(true);
        }
    }

    void init()
    {
        // The FileInfo is created lazily from savePath, so Awake must have run first.
        if (@file == null)
        {
            @file = new FileInfo(savePath);
        }
    }

    public void Add(string text)
    {
        cacheLogLst.Add(text);
    }

    public void Save()
    {
        init();

        // Create a new file     
        StreamWriter writer = @file.AppendText();

        for (int i = 0; i < cacheLogLst.Count; i++)
        {
            writer.WriteLine(cacheLogLst[i]);
        }

        writer.Flush();
        // Close the writer     
        writer.Close();

        // Clearing the buffer after writing keeps the next Save from writing the same lines again.
        Reset();
    }

    public void Clear(bool isDelete = false)
    {
        init();

        if (isDelete)
        {
            @file.Delete();
            init();
        }
        Reset();
    }

    public void Reset()
    {
        // Swaps in a new list instead of clearing the old one.
        cacheLogLst = new List<string>();
    }
}
