// Plays the host's part in place of Unity: loads the scenes that Scenes builds, runs frames of
// 1/60 s and delivers clicks, drags, triggers and page events, read one command a line.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // Host.quit is checked before reading, so a quit raised during a frame ends the loop
        // without waiting for input; end of input ends it too.
        while (!Host.quit && (line = Console.ReadLine()) != null && Run(line)) { }
    }

    /// <summary>Registers the scene builders and loads the menu, as a launch does.</summary>
    public static void Start()
    {
        // Indices 1 to 3 share the one Level builder, so all level scenes hold the same objects.
        Host.scenes[0] = Scenes.Menu;
        for (int i = 1; i <= 3; i++) Host.scenes[i] = Scenes.Level;
        // The menu is built at once, but its Start and Update calls wait for the first command
        // that runs a frame.
        Host.Load(0);
    }

    /// <summary>Runs one command; false once the host stops.</summary>
    public static bool Run(string line)
    {
        // Runs of spaces yield no empty words, so a blank line does nothing; words past the second
        // are ignored.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : null;
        if (arg == null && Array.IndexOf(new[] { "frames", "click", "drag", "hit", "page" }, words[0]) >= 0)
        {
            Console.WriteLine(words[0] + ": a name or number is missing");
            return true;
        }
        switch (words[0])
        {
            case "frames":
                // frames 60 is one second of game time at timeScale 1; a count of zero or less
                // runs no frame, and a quit stops the rest.
                for (int n = int.Parse(arg); n > 0 && !Host.quit; n--) Host.Frame();
                break;
            case "click":
                Click(arg);
                break;
            case "drag":
                // With the stub's width of 800 the press starts at x 400; drag -100 then holds at
                // 300 one frame later, so the press and the move each get their own frame.
                float x = Screen.width / 2f;
                Host.Mouse(true, x);
                Host.Frame();
                Host.Mouse(true, x + float.Parse(arg, CultureInfo.InvariantCulture));
                Host.Frame();
                // The release runs no frame, so scripts see the button up only on the next one.
                Host.Mouse(false, Input.mousePosition.x);
                break;
            case "hit":
                var player = GameObject.Find("Player");
                if (player == null) Console.WriteLine("no Player in this scene");
                else player.SendMessage("OnTriggerEnter", new GameObject(arg) { tag = arg }.AddComponent<Collider>());
                break;
            case "page":
                GameObject.Find("BrowserListening").SendMessage("onVisibilitychange", arg);
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Host.quit;
    }

    /// <summary>
    /// Clicks as the event system does: only an enabled, interactable Button on an active object,
    /// and while the privacy panel covers the screen, only one of its own.
    /// </summary>
    static void Click(string name)
    {
        var button = GameObject.Find(name)?.GetComponent<Button>();
        var panel = GameObject.Find("Yinsi");
        // && binds tighter than ||, so the panel rule applies only while Yinsi is active; then
        // only its direct children pass, e.g. Agree but not PlayBtn.
        if (button == null || !button.enabled || !button.interactable || panel != null && button.transform.parent != panel.transform)
        {
            Console.WriteLine(name + " cannot be clicked");
            return;
        }
        button.onClick.Invoke();
        // This frame lets the click's Destroy calls, coroutines and any LoadScene take effect.
        Host.Frame();
    }

    static void Show()
    {
        var track = SoundManager.bg;
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}, timeScale {Time.timeScale}, " +
            $"audio pause {AudioListener.pause}, volume {AudioListener.volume}, track mute {track?.mute}, playing {track?.isPlaying}");
        // The roots include objects kept by DontDestroyOnLoad, such as the portal, in every scene.
        foreach (var g in SceneManager.GetActiveScene().GetRootGameObjects()) Show(g, "");
    }

    static void Show(GameObject g, string indent)
    {
        if (!g.activeSelf) return;
        var line = indent + g.name + " " + g.transform.localPosition;
        var angles = g.transform.eulerAngles;
        if (angles.x != 0 || angles.y != 0 || angles.z != 0) line += " rotation " + angles;
        var text = g.GetComponent<Text>();
        if (text) line += $" text \"{text.text}\" {text.color}";
        var image = g.GetComponent<Image>();
        if (image) line += $" image {(image.enabled ? "on" : "off")} {image.color} sprite " +
            (image.sprite ? $"{image.sprite.name} {image.sprite.rect.width}x{image.sprite.rect.height}".Trim() : "none");
        var button = g.GetComponent<Button>();
        if (button) line += $" button {(button.enabled ? "on" : "off")}{(button.interactable ? "" : " locked")}";
        var body = g.GetComponent<Rigidbody>();
        if (body) line += $" velocity {body.velocity} {body.constraints}";
        var sound = g.GetComponent<AudioSource>();
        if (sound) line += $" sound {(sound.isPlaying ? "played" : "silent")}{(sound.mute ? " muted" : "")}";
        var animator = g.GetComponent<Animator>();
        if (animator) line += " trigger " + (animator.trigger ?? "none");
        Console.WriteLine(line);
        for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, indent + "  ");
    }
}
