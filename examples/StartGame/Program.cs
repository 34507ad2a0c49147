// The start: plays Unity's part and no more. It fills the scene table (each scene name to the class
// its root holds), loads scene 0 (or the scene named on the command line), and runs frames until
// the program quits or the given number of frames or seconds has passed. Input and screen are
// Unity's part too: commands come from standard input, one a line.
//
//   dotnet run --project examples/StartGame -- [SCENE] [--frames N] [--seconds S]
//
//   click NAME       invokes the active Button (none if it is not interactable) or flips the Toggle on the GameObject named NAME; with none, presses
//                    the immediate-mode GUI button (OnGUI's GUI.Button) last drawn whose label is, or begins with, NAME
//   type NAME TEXT   sets the InputField on the GameObject named NAME
//   keys TEXT        types TEXT on the open on-screen keyboard and presses done
//   press NAME[#N] METHOD [ARG]
//                    calls the public METHOD (ARG parsed to its one parameter: a number, bool, string, enum member,
//                    or the name of an active GameObject or component) on the active GameObject named NAME, or the
//                    active component of class NAME, the Nth (from 0) of several: the handler a prefab wires
//   pointer NAME[#N] the pointer down, up and click handlers of the active GameObject named NAME
//   tap NAME[#N]     a tap on the TapGesture of the active GameObject named NAME
//   frames N         runs N frames
//   show             prints the active screens with their Text contents, and the labels of the GUI buttons drawn
//   quit             stops
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using ProjectRpg;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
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
        foreach (string map in new[] { "Map_W01", "Mon_SlimeBoss", "Map_Arena" }.Concat(Enum.GetNames(typeof(ElementalType)).Skip(1).Select(e => "MapDaySecret_" + e)))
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

    /// <summary>Runs one command; false for quit. An exception in a handler is logged, as Unity logs it, and the program goes on.</summary>
    public static bool Run(string command)
    {
        try { return RunCommand(command); }
        catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
        catch (Exception e) { UnityEngine.Debug.LogException(e); }
        return true;
    }

    static bool RunCommand(string command)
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
                string label = command.Substring(command.IndexOf(' ') + 1).Trim();
                var button = Active<Button>(words[1]);
                var toggle = Active<Toggle>(words[1]);
                if (button != null && !button.interactable) Console.WriteLine(words[1] + " is not interactable");
                else if (button != null) button.onClick.Invoke();
                else if (toggle != null) toggle.isOn = !toggle.isOn;
                else if (GUI.Labels.Any(l => l.StartsWith(label, StringComparison.Ordinal))) GUI.Click(label); // an immediate-mode button drawn
                else Console.WriteLine("no active button or toggle named " + label);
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
                    foreach (var bar in ui.GetComponentsInChildren<Image>().Where(i => i.type == Image.Type.Filled))
                        Console.WriteLine("  " + bar.gameObject.name + ": " + Mathf.RoundToInt(bar.fillAmount * 100) + "%");
                }
                if (GUI.Labels.Length > 0) Console.WriteLine("[GUI] " + string.Join(" | ", GUI.Labels));
                break;
            case "press":
                string[] call = command.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if (call.Length < 3) { Console.WriteLine("press NAME METHOD [ARG]"); break; }
                Press(call[1], call[2], call.Length > 3 ? call[3] : null);
                break;
            case "pointer":
                var pointed = Nth(words[1], name => AllActive<Component>().Where(c => c.gameObject.name == name).Select(c => c.gameObject).Distinct());
                if (pointed == null) break;
                var data = new PointerEventData(EventSystem.current);
                foreach (var h in pointed.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (var h in pointed.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                foreach (var h in pointed.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
                break;
            case "tap":
                var tapped = Nth(words[1], name => AllActive<TapGesture>().Where(g => g.gameObject.name == name));
                if (tapped != null) tapped.Tap();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    // press: the handler on the Nth active object named NAME (or component of class NAME) that has a public METHOD of no or one parameter.
    static void Press(string target, string method, string arg)
    {
        var holder = Nth(target, name => AllActive<Component>().Where(c => (c.gameObject.name == name || c.GetType().Name == name) && Handler(c, method, arg) != null));
        if (holder == null) return;
        MethodInfo handler = Handler(holder, method, arg);
        var parameters = handler.GetParameters();
        handler.Invoke(holder, parameters.Length == 0 ? new object[0] : new[] { Argument(parameters[0].ParameterType, arg) });
    }

    static MethodInfo Handler(Component c, string method, string arg)
    {
        int count = arg == null ? 0 : 1;
        return c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == count);
    }

    static object Argument(Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        if (type.IsEnum) return Enum.Parse(type, arg);
        if (type == typeof(GameObject)) return AllActive<Transform>().First(t => t.gameObject.name == arg).gameObject;
        if (typeof(Component).IsAssignableFrom(type)) return AllActive<Component>().First(c => type.IsInstanceOfType(c) && (c.gameObject.name == arg || c.GetType().Name == arg));
        return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    // NAME or NAME#N: the Nth (from 0) of the objects found for NAME.
    static T Nth<T>(string target, Func<string, System.Collections.Generic.IEnumerable<T>> find) where T : class
    {
        int hash = target.LastIndexOf('#');
        int n = hash < 0 ? 0 : int.Parse(target.Substring(hash + 1));
        string name = hash < 0 ? target : target.Substring(0, hash);
        T found = find(name).Skip(n).FirstOrDefault();
        if (found == null) Console.WriteLine("no active " + target + (typeof(T) == typeof(Component) ? "" : " (" + typeof(T).Name + ")"));
        return found;
    }

    static System.Collections.Generic.IEnumerable<T> AllActive<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy);
    }

    static T Active<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name && c.gameObject.activeInHierarchy);
    }
}
