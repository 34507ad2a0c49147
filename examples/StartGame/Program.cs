// The start: plays Unity's part and no more. It fills the scene table (each scene name to the class
// its root holds), loads scene 0 (or the scene named on the command line), and runs frames until
// the program quits or the given number of frames or seconds has passed. Input and screen are
// Unity's part too: commands come from standard input, one a line.
//
//   dotnet run --project examples/StartGame -- [SCENE] [--frames N] [--seconds S]
//
//   click NAME       invokes the active Button (or flips the Toggle) on the GameObject named NAME
//   type NAME TEXT   sets the InputField on the GameObject named NAME
//   keys TEXT        types TEXT on the open on-screen keyboard and presses done
//   frames N         runs N frames
//   show             prints the active screens with their Text contents
//   quit             stops
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ProjectRpg;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // Scene name (SceneName's order is the build order) to the class its root holds; a scene that
    // is only a stage's scenery holds none.
    static readonly string[] SceneRoots =
    {
        "ProjectRpg.InitScene",
        "ProjectRpg.BattleScene",
        "ProjectRpg.RestartScene",
        "ProjectRpg.VillageScene",
        null,
        null,
        null,
    };

    public static void FillSceneTable()
    {
        var game = typeof(InitScene).Assembly;
        for (int i = 0; i < SceneRoots.Length; i++)
            SceneTable.Add(((SceneName)i).ToString(), SceneRoots[i] == null ? null : game.GetType(SceneRoots[i], true));
        SceneTable.Add("ScenarioTool", typeof(ScenarioTool.ScenarioTool));
        SceneTable.Add("TestScene", typeof(TorvaTo.TestScene));
        SceneTable.Add("TestProtobuf", typeof(TestProtobuf));
        SceneTable.Add("TestRotation", typeof(TestRotation));
        // The dungeon maps (the dungeon table's ResourceName and BossResourceName, the day secret maps) hold a BattleResource.
        foreach (string map in new[] { "Map_W01", "Mon_SlimeBoss" }.Concat(Enum.GetNames(typeof(ElementalType)).Skip(1).Select(e => "MapDaySecret_" + e)))
            SceneTable.Add(map, typeof(BattleResource));
    }

    static int Main(string[] args)
    {
        FillSceneTable();

        string scene = SceneName.InitScene.ToString();
        long maxFrames = long.MaxValue;
        double maxSeconds = double.MaxValue;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames") maxFrames = long.Parse(args[++i]);
            else if (args[i] == "--seconds") maxSeconds = double.Parse(args[++i]);
            else scene = args[i];
        }

        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Add(line);
        }) { IsBackground = true };
        reader.Start();

        SceneManager.LoadSceneNow(scene);
        var clock = Stopwatch.StartNew();
        for (long frame = 0; frame < maxFrames && clock.Elapsed.TotalSeconds < maxSeconds && !Application.QuitRequested; frame++)
        {
            EngineLoop.RunFrame();
            string command;
            while (commands.TryTake(out command))
                if (!Run(command.Trim())) return 0;
            if (EngineLoop.FixedStep <= 0) Thread.Sleep(1);
        }
        return 0;
    }

    static bool Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "frames":
                for (int i = int.Parse(words[1]); i > 0; i--) EngineLoop.RunFrame();
                break;
            case "click":
                var button = Active<Button>(words[1]);
                var toggle = Active<Toggle>(words[1]);
                if (button != null) button.onClick.Invoke();
                else if (toggle != null) toggle.isOn = !toggle.isOn;
                else Console.WriteLine("no active button or toggle named " + words[1]);
                break;
            case "type":
                var input = Active<InputField>(words[1]);
                if (input != null) input.text = words.Length > 2 ? words[2] : "";
                else Console.WriteLine("no active input field named " + words[1]);
                break;
            case "keys":
                if (!TouchScreenKeyboard.Submit(words.Length > 1 ? command.Substring(5) : "")) Console.WriteLine("no open keyboard");
                break;
            case "show":
                foreach (var ui in UnityEngine.Object.FindObjectsOfType<BaseUI>().Where(u => u.gameObject.activeInHierarchy))
                {
                    Console.WriteLine("[" + ui.GetType().Name + "] " + ui.gameObject.name);
                    foreach (var text in ui.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                        Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    static T Active<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name && c.gameObject.activeInHierarchy);
    }
}
