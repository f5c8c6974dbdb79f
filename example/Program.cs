// The host's part: opens MainScene, runs the frames at 60 a second of real time, takes a player's commands
// from standard input, one a line, and prints the screen as text.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers the scenes, loads MainScene and runs one frame, then reads commands until input ends
/// or the game asks to quit, and saves PlayerPrefs on the way out. Each input command sets the
/// Input fields for the frames it drives and then clears them, so later frames see no input. The
/// touch command works out its deltas from the previous touch, kept in lastTouch and
/// lastTouchFrame. Show walks SceneManager.Objects and uses CanvasOf to group the UI objects under
/// their nearest canvas.
/// </summary>
public static class Program {
    /// <summary>
    /// Every frame advances game time by exactly this step, however long the frame takes in real
    /// time.
    /// </summary>
    const float FrameTime = 1 / 60f;
    static Touch lastTouch;
    static int lastTouchFrame;

    public static void Main() {
        Scenes.Register();
        SceneManager.LoadScene("MainScene");
        Run(1);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
            // Text after '#' is dropped and empty words are removed, so "touch 10 20 began # tap"
            // gives four words, and a blank or comment-only line gives none and is skipped.
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try {
                if (words.Length > 0) {
                    Command(words);
                }
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
                Console.WriteLine("usage: frames N | touch X Y began|moved|stationary|ended [N] | key Escape|Return|LeftArrow|RightArrow | click NAME | show");
            }
        }
        PlayerPrefs.Save();
    }

    static void Command(string[] words) {
        switch (words[0]) {
        case "frames":
            Run(int.Parse(words[1]));
            break;
        case "touch":
            var touch = new Touch { position = new Vector2(float.Parse(words[1]), float.Parse(words[2])), phase = Enum.Parse<TouchPhase>(words[3], true) };
            // This counts the frames since the previous touch, including the frame about to run: a
            // touch recorded at frame 12 and a new one at frame 15 give 4/60 s. The first touch
            // counts from frame 0 and from position (0, 0).
            touch.deltaTime = (Time.frameCount + 1 - lastTouchFrame) * FrameTime;
            touch.deltaPosition = touch.position - lastTouch.position;
            // The same touch, with the same phase, is held for all N frames.
            Input.touches = new[] { touch };
            Run(words.Length > 4 ? int.Parse(words[4]) : 1);
            Input.touches = new Touch[0];
            lastTouch = touch;
            lastTouchFrame = Time.frameCount;
            break;
        case "key":
            // The key counts as pressed for this one frame only.
            Input.keysDown = new[] { Enum.Parse<KeyCode>(words[1], true) };
            Run(1);
            Input.keysDown = new KeyCode[0];
            break;
        case "click":
            Button button = FindButton(words[1]);
            if (button == null) {
                Console.WriteLine($"no button {words[1]} on an enabled canvas");
            } else {
                // The listeners are called directly instead of through a touch, and then one frame
                // runs.
                button.onClick.Invoke();
                Run(1);
            }
            break;
        case "show":
            Show();
            break;
        default:
            throw new FormatException();
        }
    }

    /// <summary>Runs frames at 60 a second of real time, until the game quits.</summary>
    static void Run(int frames) {
        var clock = Stopwatch.StartNew();
        for (int i = 1; i <= frames && !Application.quitRequested; i++) {
            SceneManager.Frame(FrameTime);
            // The wait aims at a running total of i/60 s, so a slow frame or a long sleep does not
            // add up. At i = 3 the target is 50 ms: with 45 ms gone the wait is 5 ms, and when the
            // loop is behind it does not sleep.
            int wait = (int)(i * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) {
                Thread.Sleep(wait);
            }
        }
    }

    /// <summary>The button of that name on an enabled canvas, or null.</summary>
    public static Button FindButton(string name) =>
        SceneManager.Objects.Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == name && CanvasOf(b)?.enabled == true);

    /// <summary>
    /// Starts at the component's own object and climbs through the parents to the first one that
    /// has a Canvas. It gives null when none has one.
    /// </summary>
    static Canvas CanvasOf(Component component) {
        Transform t = component.transform;
        while (t != null && t.GetComponent<Canvas>() == null) {
            t = t.parent;
        }
        return t?.GetComponent<Canvas>();
    }

    static void Show() {
        Console.WriteLine($"== {Application.loadedLevelName}, frame {Time.frameCount}");
        foreach (Canvas canvas in SceneManager.Objects.Select(o => o.GetComponent<Canvas>()).Where(c => c != null && c.enabled)) {
            // Canvases are left out, and so is UI under a nested canvas, which is listed under
            // that inner canvas. An object that has only a disabled Text or Image and no Button
            // gives null and is dropped below.
            var parts = SceneManager.Objects.Where(o => o.GetComponent<RectTransform>() != null && o.GetComponent<Canvas>() == null && CanvasOf(o.transform) == canvas).Select(o =>
                o.GetComponent<Text>() is Text text && text.enabled ? $"{text.name} \"{text.text}\""
                : o.GetComponent<Image>() is Image image && image.enabled ? $"{image.name} <{image.sprite?.name}>"
                : o.GetComponent<Button>() is Button button ? $"[{button.name}]" : null);
            Console.WriteLine($"{canvas.name}: {string.Join(", ", parts.Where(p => p != null))}");
        }
        // Root objects are grouped by name, so three roots named "EnemySubMarine(Clone)" print as
        // "EnemySubMarine(Clone) 3".
        var counts = SceneManager.Objects.Where(o => o.transform.parent == null && o.GetComponent<Canvas>() == null).GroupBy(o => o.name);
        Console.WriteLine("objects: " + string.Join(", ", counts.Select(g => $"{g.Key} {g.Count()}")));
        GameObject player = GameObject.Find("Player");
        if (player != null) {
            Vector3 right = player.transform.right;
            LineRenderer line = player.GetComponent<LineRenderer>();
            // The heading is the angle of the transform's right axis, from -180 to 180 degrees: a
            // right axis of (0, 1) prints 90°.
            Console.WriteLine($"player: heading {Mathf.Atan2(right.y, right.x) * Mathf.Rad2Deg:0}°" + (line.enabled ? $", aiming line {line.material?.name}" : ""));
        }
    }
}
