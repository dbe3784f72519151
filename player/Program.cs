// The start: plays the engine's part for TechMgr in a console. It puts TechMgr and the CUDLR server in
// the scene, runs frames at Application.targetFrameRate and, between frames, takes the commands
// backdoor, screen, click N, type N TEXT, pause, resume and quit (see README).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

new GameObject("TechMgr").AddComponent<TechMgr>();
new GameObject("CUDLR").AddComponent<CUDLR.Server>();

var commands = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) commands.Add(line);
    commands.Add("quit");
}) { IsBackground = true }.Start();

while (true)
{
    while (commands.TryTake(out var line))
    {
        var words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "backdoor": TechMgr.Backdoor.Open(); break;
                case "screen": PrintScreen(); break;
                case "click": Find<Button>()[int.Parse(words[1])].onClick.Invoke(); break;
                case "type":
                    var field = Find<InputField>()[int.Parse(words[1])];
                    field.text = words.Length > 2 ? words[2] : "";
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "pause": EngineLoop.Pause(true); break;
                case "resume": EngineLoop.Pause(false); break;
                case "quit": return;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("no such " + words[0] + " target: " + line);
        }
    }
    EngineLoop.Frame();
    Thread.Sleep(1000 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
}

static T[] Find<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

// The last frame's OnGUI labels, then every active UI Text: [n] before a button's label, <n> before an input field.
static void PrintScreen()
{
    EngineLoop.GuiLabels.ForEach(Console.WriteLine);
    var buttons = Find<Button>().ToList();
    var fields = Find<InputField>().ToList();
    foreach (var text in Find<Text>())
    {
        var button = text.GetComponent<Button>();
        var field = text.GetComponent<InputField>();
        Console.WriteLine((button != null ? "[" + buttons.IndexOf(button) + "] " : field != null ? "<" + fields.IndexOf(field) + "> " : "") + text.text);
    }
}
