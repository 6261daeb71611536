// The host: it plays Unity's part. It builds the scenes, runs the frames at 1/30 s and reads
// typed commands, one a line, until input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 1 / 30f;
    static TextWriter output;

    // Scenes by index: 0 start, 1 battle, 2 demo.
    static readonly (string name, Action build)[] scenes =
    {
        ("start", () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("gg").AddComponent<RewardAd>();
        }),
        ("battle", () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            new GameObject("manager").AddComponent<manager>();
        }),
        ("demo", () =>
        {
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(0, 180, 0);
            var speed = new GameObject("speed").AddComponent<Slider>();
            camera.AddComponent<CameraScroll>().speedSlider = speed;
            new GameObject("demo").AddComponent<Demo>().effects = new[] { "lizi/fire", "lizi/electric", "demo/burst" }.Select(p => (GameObject)Resources.Load(p)).ToArray();
            var button = new GameObject("button").AddComponent<Buttonzj>();
            button.effectToPlay = ((GameObject)Resources.Load("demo/burst")).transform;
            button.effectPos = new Vector3(0, 1, 0);
        }),
    };

    static Host()
    {
        foreach (var scene in scenes)
        {
            Runtime.AddScene(scene.name, scene.build);
        }
    }

    /// <summary>Opens the start scene and runs one frame.</summary>
    public static void Open(TextWriter writer)
    {
        output = writer;
        Runtime.Open("start");
        Runtime.Frame(FrameTime);
    }

    public static void Main()
    {
        Open(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    public static void Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        GameObject go = null;
        if (w.Length > 1 && w[0] != "scene" && w[0] != "wait" && w[0] != "toolbar")
        {
            go = Find(w[1]);
            if (go == null)
            {
                output.WriteLine("no active object at " + w[1]);
                return;
            }
        }
        var data = new PointerEventData();
        switch (w[0] + "/" + w.Length)
        {
            case "scene/2" when scenes.Any(s => s.name == w[1]):
                SceneManager.LoadScene(w[1]);
                Runtime.Frame(FrameTime);
                return;
            case "wait/2" when float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                double until = Time.time + seconds - 1e-4;
                while (Time.time < until)
                {
                    Runtime.Frame(FrameTime);
                }
                return;
            case "toolbar/2" when int.TryParse(w[1], out int pick):
                GUILayout.pick = pick;
                return;
            case "click/2":
                go.GetComponents<IPointerClickHandler>().ToList().ForEach(h => h.OnPointerClick(data));
                go.SendMessage("OnMouseDown");
                return;
            case "press/2":
                go.GetComponents<IPointerEnterHandler>().ToList().ForEach(h => h.OnPointerEnter(data));
                return;
            case "release/2":
                go.GetComponents<IPointerExitHandler>().ToList().ForEach(h => h.OnPointerExit(data));
                return;
            case "drag/4" when go.GetComponent<ScrollRect>() != null && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx) && float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy):
                data.delta = new Vector2(dx, dy);
                go.GetComponent<ScrollRect>().OnDrag(data);
                return;
            case "enddrag/2" when go.GetComponent<ScrollRect>() != null:
                go.GetComponent<ScrollRect>().OnEndDrag(data);
                return;
            case "slider/3" when go.GetComponent<Slider>() != null && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
                go.GetComponent<Slider>().value = value;
                return;
            case "show/1":
                Show();
                return;
        }
        output.WriteLine("cannot do: " + line);
    }

    // The active object whose path of names from its root ends with path.
    static GameObject Find(string path) => Active().FirstOrDefault(o => ("/" + Path(o.transform)).EndsWith("/" + path));

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    // Each active root, then its active descendants depth first.
    static IEnumerable<GameObject> Active() => SceneManager.GetActiveScene().GetRootGameObjects()
        .Where(o => o.activeSelf)
        .SelectMany(o => o.GetComponentsInChildren<Transform>().Select(t => t.gameObject));

    static void Show()
    {
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "time {0:F2}", Time.time));
        if (GUILayout.texts != null)
        {
            output.WriteLine("toolbar: " + string.Join(" | ", GUILayout.texts));
        }
        foreach (GameObject o in Active())
        {
            var line = new List<string> { new string(' ', 2 * (Path(o.transform).Count(c => c == '/'))) + o.name, o.transform.position.ToString() };
            foreach (Component c in o.GetComponents<Component>().Skip(1))
            {
                line.Add(c.GetType().Name + c switch
                {
                    Text t => "=\"" + t.text + "\"",
                    Slider s => "=" + s.value.ToString("0.##", CultureInfo.InvariantCulture),
                    Image i => " fill=" + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture),
                    Animator a when a.state != null => "=" + a.state,
                    AudioSource s when s.played != null => "=" + s.played.name,
                    _ => "",
                });
            }
            output.WriteLine(string.Join(" ", line));
        }
    }
}
