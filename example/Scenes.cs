// The scenes as the editor would hold them, built in code by the host: every field is set while
// the top-level objects are inactive, then they are activated, as a scene load does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Top-level objects made since the last Activate, which turns them on and empties the list.
    /// </summary>
    static readonly List<GameObject> tops = new List<GameObject>();

    /// <summary>
    /// A parentless object starts inactive and goes into tops; a child stays active itself and just
    /// waits on its root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool rect = false)
    {
        var g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent == null)
        {
            // Deactivating before any AddComponent keeps Awake and OnEnable from running at once,
            // so every script first wakes in Activate, after the builder has set all its fields.
            g.SetActive(false);
            tops.Add(g);
        }
        else g.transform.SetParent(parent.transform);
        return g;
    }

    static GameObject Button(string name, GameObject parent, UnityAction click)
    {
        var g = Make(name, parent);
        g.AddComponent<Button>().onClick.AddListener(click);
        return g;
    }

    static void Activate()
    {
        // Roots turn on in the order they were made, and their scripts get Awake and OnEnable in
        // that order.
        tops.ForEach(g => g.SetActive(true));
        tops.Clear();
    }

    /// <summary>Scene 0.</summary>
    public static void Menu()
    {
        var sound = Make("SoundManager");
        Make("Music", sound).AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();

        // Runs only while TORBELIO.Instance is null; forgames is static, so the entries added here
        // remain after later loads.
        if (TORBELIO.Instance == null)
        {
            var portal = Make("TORBELIO").AddComponent<TORBELIO>();
            for (int i = 1; i <= 3; i++)
            {
                string thumb = new Uri(Path.Combine(AppContext.BaseDirectory, "thumbs", $"game{i}.png")).AbsoluteUri;
                TORBELIO.forgames.Add(new ForgamesItem { id = "game" + i, name = "Game " + i, appName = "game" + i, thumb = thumb });
            }
            portal._isFinish = true;
        }
        Make("BrowserListening").AddComponent<BrowserListening>();

        var root = Make("UIManager");
        var ui = root.AddComponent<R_UIManager>();
        // These sprites carry only a name, with no texture.
        ui.soundOn = new Sprite { name = "soundOn" };
        ui.soundOff = new Sprite { name = "soundOff" };
        ui.soundBtn = Button("SoundBtn", root, ui.OnSoundClick).AddComponent<Image>();
        ui.soundBtn.sprite = ui.soundOn;
        ui.mask = Make("Mask", root);
        ui.PlayBtn = Button("PlayBtn", root, ui.StartBtn);
        var yinsi = ui.yinsi = Make("Yinsi", root);
        ui.Agree = Button("Agree", yinsi, ui.AgreeThis);
        Button("Disagree", yinsi, ui.NoAgreeThis);
        // Close hides the panel itself before YinsiClose runs.
        ui.CloseBtn = Button("Close", yinsi, () =>
        {
            yinsi.SetActive(false);
            ui.YinsiClose();
        });
        // In order: the Privacy button, the sound button's object and the MoreGame button.
        ui.YinsiBtn = new[] { Button("Privacy", root, ui.yinsiShow), ui.soundBtn.gameObject, Button("MoreGame", root, ui.MoreGame) };

        var levels = Make("Levels");
        for (int i = 1; i <= 3; i++)
        {
            var item = Make("Level" + i, levels);
            Make($"Level{i}Text", item).AddComponent<Text>();
            var stars = Make($"Level{i}Stars", item);
            for (int s = 1; s <= 3; s++) Make($"Level{i}Star{s}", stars).AddComponent<Image>();
            // Button and LevelItem go on after the text and star children exist, and LevelManager
            // goes on the parent after all three items.
            item.AddComponent<Button>();
            item.AddComponent<LevelItem>();
        }
        levels.AddComponent<LevelManager>();

        var logo = Make("Logo").AddComponent<LogoUICtrl>();
        logo._sceneName = "GameScene";
        logo._nameID = "runner";
        Button("LogoBtn", logo.gameObject, logo.Logo);
        Button("MoreBtn", logo.gameObject, logo.More);

        for (int i = 1; i <= 2; i++)
        {
            var thumb = Make("Thumb" + i);
            thumb.AddComponent<Image>();
            // OtherGameCtrl is added first, as the argument, and its MoreGameClick becomes the
            // listener of the Button on the same object.
            thumb.AddComponent<Button>().onClick.AddListener(thumb.AddComponent<OtherGameCtrl>().MoreGameClick);
        }

        var loading = Make("Loading", null, true);
        for (int i = 1; i <= 4; i++) Make("Dot" + i, loading, true);
        loading.AddComponent<Loadding>();

        // Tip is a child of the top-level TipPanel, which the inner Make creates first.
        var tip = Make("Tip", Make("TipPanel"));
        tip.AddComponent<Text>().text = "Drag to steer";
        tip.AddComponent<TextSet>();
        tip.AddComponent<TipFade>();
        Activate();
    }

    /// <summary>Scenes 1 to 3.</summary>
    public static void Level()
    {
        Make("GameController").AddComponent<GameController>();
        // Program's hit command finds the player by the name Player.
        var player = Make("Player");
        var wheel = Make("Wheel", player);
        wheel.AddComponent<RotateWeel>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        var controller = player.AddComponent<PlayerController>();
        controller.wheel = wheel;
        controller.jumoas = player.AddComponent<AudioSource>();
        Make("BrowserListening").AddComponent<BrowserListening>();
        Activate();
    }
}

/// <summary>The tip's fade-out clip: its alpha falls from 1 to 0 over two seconds of game time.</summary>
public class TipFade : MonoBehaviour
{
    void Update()
    {
        var text = GetComponent<Text>();
        // Each frame takes deltaTime/2 off alpha: at timeScale 1 that is 1/120 a frame, so 120
        // frames take it from 1 to 0; at timeScale 0 it holds.
        text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a - Time.deltaTime / 2);
    }
}
