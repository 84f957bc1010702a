/*
 * Drives the game from a text script: Start registers the scenes, loads the first one and runs one
 * frame; Main then passes each input line to Play and prints State, until input ends or the game
 * quits. Each line runs at least one frame through Run. A line is either a wait, a direct change
 * to the mouse position, slider, enemy count or ship health, or a call to a public method of a
 * shown script.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;

// 宿主：加载第一个场景，逐帧运行；每行输入是一次点击（脚本的公开处理函数）或设备/战场上的动作
public static class Program
{
    public static void Main() {
        Start();
        Console.WriteLine(State());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            try {
                Play(line);
            }
            catch (Exception e) {
                // Handlers run through reflection, so their exceptions arrive wrapped; the inner
                // message is printed and the loop goes on.
                Console.WriteLine("? " + line + ": " + (e.InnerException ?? e).Message);
            }
            Console.WriteLine(State());
        }
    }

    public static void Start() {
        Scenes.Register();
        Engine.quit = false;
        Engine.Load(Scenes.First);
        Run(1);
    }

    // 运行若干帧，第一帧里派发点击；某帧加载了新关卡就接着运行，直到新场景启动
    public static void Run(int frames, Action tap = null) {
        // The tap is cleared after the first frame, so a click fires only once. A frame that loads
        // a scene gets one extra, uncounted frame so that the new scene's Start runs.
        for (int i = 0; i < frames && !Engine.quit; i++, tap = null) {
            if (Engine.Frame(tap)) Run(1);
        }
    }

    public static void Play(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing or unparsable second word leaves arg at 0.
        float arg = words.Length > 1 && float.TryParse(words[1], CultureInfo.InvariantCulture, out var f) ? f : 0;
        switch (words[0]) {
            case "wait":
                // A wait counts unscaled frames: wait 0.2 gives round(0.2 * 60) = 12 frames.
                Run((int)Math.Round(arg / Engine.frameTime));
                return;
            case "touch":
                Input.mousePosition = new Vector3(arg, float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                break;
            case "slide":
                Find<UISlider>().value = arg;
                break;
            case "sink":
                GameManager.childcount -= (int)arg;
                break;
            case "hit":
                Find<ShipController>().myhealthbar -= arg;
                break;
            default:
                //NGUI 把点击交给场景里脚本的公开函数；ClickLevel 传入被点的按钮
                var (script, handler) = Engine.Scripts.Select(s => (s, s.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
                    .First(h => h.Item2 != null);
                // The first shown script that declares a public instance method of that name is
                // used; a handler with parameters gets the UIButton on the shown object named by
                // the second word.
                var args = handler.GetParameters().Length == 0 ? null : new object[] { GameObject.Find(words[1]).GetComponent<UIButton>() };
                Run(1, () => handler.Invoke(script, args));
                return;
        }
        Run(1);
    }

    /// <summary>
    /// Throws when no shown object has the component.
    /// </summary>
    static T Find<T>() where T : class => Engine.Shown.Select(o => o.GetComponent<T>()).First(c => c != null);

    public static string State() {
        var labels = Engine.Shown.Select(o => o.GetComponent<UILabel>()).Where(l => l != null).Select(l => l.name + " " + l.text);
        var fills = Engine.Shown.Select(o => o.GetComponent<UISprite>()).Where(s => s != null).Select(s => s.name + " " + s.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        return $"[{Application.loadedLevelName}] shown: {string.Join(", ", Engine.Shown.Select(o => o.name))} | {string.Join(", ", labels.Concat(fills))} | timeScale {Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture)}";
    }
}
