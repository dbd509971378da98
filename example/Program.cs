// The start: builds the start scene (GameHost) and runs its frames in real time, 30 a second, printing what
// a player would see change: the page on top and the dialog's text (the device stand-in prints the toasts).
// A console has no screen to tap: each line typed is the player's input at the next frame (GameHost.Play),
// and "quit" stops, as the game's own Application.Quit does. The device's saved data is kept in the folder that
// MEMEDA_SAVE_DIR names, else ~/.memeda2, from one start to the next.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l.Trim()); }) { IsBackground = true }.Start();
        Host.Quiet = true;
        Host.SaveIn(Environment.GetEnvironmentVariable("MEMEDA_SAVE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".memeda2"));
        GameHost.Boot();
        string page = null, dialog = null;
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; !Host.QuitRequested; frame++)
        {
            string line;
            while (lines.TryDequeue(out line))
                if (line == "quit") Environment.Exit(0);
                else if (line.Length > 0)
                    try { GameHost.Play(line); } catch (Exception e) { Console.WriteLine("[Input] " + e.Message); }
            Host.Frame(1 / 30f);
            LevelIntent top = GameHost.Top();
            string name = top == null ? null : top.NewPageName;
            if (name != page) Console.WriteLine("[Page] " + (page = name));
            string text = GameHost.DialogText();
            if (text != dialog && (dialog = text) != null) Console.WriteLine("[Dialog] " + text);
            int wait = (int)(frame * 1000L / 30 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
        Environment.Exit(0);   // the game's own threads (the stamina countdown) end with it, as on the phone
    }
}
