/*
 * Drives the example game end to end. Each test starts it through Program.Start, feeds it text
 * commands ("frames n", "click X", "hit X", "drag n", "page ...") through Program.Run, and asserts
 * on scene objects, static flags, PlayerPrefs and the captured console output. The constructor
 * resets the game's static state with Relaunch, clears saved preferences and redirects Console
 * output into log, so every test begins from an empty scene and first-run preferences. The Ad
 * adapter is installed as AndroidAdapter.instance and records a State snapshot while each
 * interstitial is up, which shows what was paused, disabled or muted during an ad. Launch brings
 * the game to the menu, Play brings it into level one, and Until polls frames for work that
 * finishes later, such as thumbnail loads.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, driven through the example's scenes and commands.</summary>
public class JobTests
{
    /// <summary>Runs before-show, notes what the player sees while the ad is up, then after-show.</summary>
    class Ad : AndroidAdapter
    {
        /// <summary>
        /// Gets one entry per interstitial, in the order shown; tests count entries to know how
        /// many ads ran and read a given entry to check what the game looked like during that ad.
        /// </summary>
        public List<string> during = new List<string>();
        public override void showInterstitial(AdapterListener listener)
        {
            listener.beforeShowAd();
            // Taken between the two listener calls, so it shows what beforeShowAd changed before
            // afterShowAd undoes it.
            during.Add(State());
            listener.afterShowAd();
        }
    }

    /// <summary>
    /// xUnit creates a fresh class instance per test, and Relaunch reinstalls this same adapter, so
    /// during keeps counting across relaunches within one test.
    /// </summary>
    readonly Ad ad = new Ad();
    /// <summary>
    /// Collects all Console output written after the constructor; tests search it for navigation
    /// and download messages.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Static state survives from one test to the next, so each test clears the previous scene,
    /// flags and saved preferences before doing anything.
    /// </summary>
    public JobTests()
    {
        Relaunch();
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    /// <summary>A new process: nothing kept but what PlayerPrefs saved.</summary>
    void Relaunch()
    {
        // DestroyImmediate removes the objects at once rather than at frame end, so the next
        // Program.Start finds none of them.
        foreach (var g in SceneManager.GetActiveScene().GetRootGameObjects()) Object.DestroyImmediate(g);
        // The chained assignment sets both the volume and the time scale to 1.
        Time.timeScale = AudioListener.volume = 1;
        AudioListener.pause = Host.quit = SoundManager.isSoundOff = false;
        R_UIManager.maskShownCount = 0;
        // A fresh manager keeps ad flags set in an earlier run from carrying over into this one.
        GameDateManager.instance = new GameDateManager();
        AndroidAdapter.instance = ad;
        GameController.startGame = GameController.finishGameLose = false;
        PlayerController.jump1 = PlayerController.jump2 = PlayerController.jump3 = PlayerController.shake = false;
        // The game list and the private static usedIndexes list, reached by reflection, are both
        // cleared so thumbnail picks start from a full set.
        TORBELIO.forgames.Clear();
        ((List<int>)typeof(OtherGameCtrl).GetField("usedIndexes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    /// <summary>
    /// Produces text such as "time 0, buttons on 0 of 14, muted 0": the time scale, the enabled
    /// Buttons out of all Buttons found, and the muted AudioSources.
    /// </summary>
    static string State() => $"time {Time.timeScale}, buttons on {Object.FindObjectsOfType<Button>().Count(b => b.enabled)}" +
        $" of {Object.FindObjectsOfType<Button>().Length}, muted {Object.FindObjectsOfType<AudioSource>().Count(s => s.mute)}";

    static void Run(params string[] lines)
    {
        // Commands run one after another in the order given.
        foreach (var line in lines) Program.Run(line);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    /// <summary>
    /// Scans root objects directly because GameObject.Find skips inactive objects, and these
    /// triggers are checked after being hidden; Last throws if no root object has that name.
    /// </summary>
    static GameObject Trigger(string tag) => SceneManager.GetActiveScene().GetRootGameObjects().Last(g => g.name == tag);

    static void Launch(bool agreed)
    {
        // IsOnce set to 1 counts as consent already given; when agreed is false the prefs are left
        // alone, so consent saved earlier still applies.
        if (agreed) PlayerPrefs.SetInt("IsOnce", 1);
        Program.Start();
        // One frame lets the scene's start-up code run before the test looks at anything.
        Run("frames 1");
    }

    static PlayerController Play()
    {
        Launch(true);
        // The extra frame lets the level scene start before Player is looked up.
        Run("click Level1", "frames 1");
        return Get<PlayerController>("Player");
    }

    /// <summary>
    /// Tries at most 400 times with 5 ms of real sleep each, roughly two seconds, so background
    /// loading has wall-clock time to finish; the final assert fails if the condition never holds.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
        {
            Thread.Sleep(5);
            Host.Frame();
        }
        Assert.True(done());
    }

    [Fact]
    public void Music_is_the_first_track_and_goes_on_through_scene_loads()
    {
        Launch(true);
        // Captured before the scene loads so the loop can check that the same object keeps
        // playing.
        var track = SoundManager.bg;
        Assert.Equal("Music", track.gameObject.name);
        foreach (int scene in new[] { 0, 1 })
        {
            Host.Load(scene);
            Run("frames 1");
            Assert.True(track && track.isPlaying && SoundManager.bg == track);
        }
        // Exactly one playing source means no second music track was started by a scene load.
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
    }

    [Fact]
    public void Home_ad_shows_once_with_buttons_off_and_time_paused()
    {
        Launch(true);
        // While the home ad was up, time was 0 and none of the 14 buttons were enabled; afterwards
        // all 7 found are enabled again.
        Assert.Equal(new[] { "time 0, buttons on 0 of 14, muted 0" }, ad.during);
        Assert.Equal("time 1, buttons on 7 of 7, muted 0", State());
        Assert.False(GameDateManager.instance.isShowHomeAd);
        Host.Load(0);
        Run("frames 1");
        // Reloading the menu adds no entry, so the home ad stays at one showing.
        Assert.Single(ad.during);
    }

    [Fact]
    public void First_run_asks_consent_agreeing_saves_it_and_declining_quits()
    {
        Launch(false);
        // With no saved consent the Yinsi panel shows Agree but not Close, the menu's Privacy
        // button is absent, and time is paused.
        Assert.True(Find("Yinsi") && Find("Agree") && !Find("Close") && !Find("Privacy") && Time.timeScale == 0);
        Run("click Agree");
        Assert.Equal(1, PlayerPrefs.GetInt("IsOnce"));
        Assert.True(!Find("Yinsi") && Find("Mask") && Time.timeScale == 1);

        // Relaunch keeps PlayerPrefs, so the consent saved by Agree skips the panel on the next
        // start.
        Relaunch();
        Launch(false);
        Assert.True(!Find("Yinsi") && Find("Mask"));

        PlayerPrefs.DeleteAll();
        Relaunch();
        Launch(false);
        Run("click Disagree");
        Assert.True(Host.quit);
    }

    [Fact]
    public void Privacy_text_opens_from_the_menu_with_close()
    {
        Launch(true);
        // 130 frames outlasts the intro mask, which is gone by frame 125 in the mask test.
        Run("frames 130", "click Privacy");
        Assert.True(Find("Yinsi") && Find("Close") && !Find("Agree") && !Find("Privacy"));
        Run("click Close");
        Assert.True(!Find("Yinsi") && Find("Privacy"));
    }

    [Fact]
    public void Intro_mask_shows_two_seconds_on_the_first_menu_only()
    {
        Launch(true);
        // At 1/60 s a frame, two seconds is 120 frames, so the mask is still up at 110 and gone by
        // 125.
        Run("frames 110");
        Assert.True(Find("Mask") && !Find("PlayBtn") && !Find("MoreGame"));
        Run("frames 15");
        Assert.True(!Find("Mask") && Find("PlayBtn") && Find("MoreGame"));
        Host.Load(0);
        Run("frames 1");
        Assert.True(!Find("Mask") && Find("PlayBtn"));
    }

    [Fact]
    public void Intro_mask_waits_on_game_time()
    {
        Launch(true);
        // With time scale 0 the mask's timer never advances, so 200 frames are not enough to
        // remove it.
        Time.timeScale = 0;
        Run("frames 200");
        Assert.True(Find("Mask"));
    }

    [Fact]
    public void Play_flags_the_ad_and_loads_the_saved_level()
    {
        Launch(true);
        Run("frames 125", "click PlayBtn");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(GameDateManager.instance.isShowNextAd);
        // A saved levellevel of 2 makes Play load build scene 2.
        PlayerPrefs.SetInt("levellevel", 2);
        Host.Load(0);
        Run("frames 1", "click PlayBtn");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // Past the last build scene, a random level from 2 on.
        PlayerPrefs.SetInt("levellevel", 4);
        Host.Load(0);
        Run("frames 1", "click PlayBtn");
        Assert.InRange(SceneManager.GetActiveScene().buildIndex, 2, 3);
    }

    [Fact]
    public void Sound_toggle_swaps_the_sprite_and_mutes_the_track()
    {
        Launch(true);
        Run("frames 125", "click SoundBtn");
        Assert.True(SoundManager.isSoundOff && SoundManager.bg.mute);
        Assert.Equal("soundOff", Get<Image>("SoundBtn").sprite.name);
        Run("click SoundBtn");
        Assert.True(!SoundManager.isSoundOff && !SoundManager.bg.mute);
        Assert.Equal("soundOn", Get<Image>("SoundBtn").sprite.name);
    }

    [Fact]
    public void More_games_reaches_the_ad_sdk()
    {
        Launch(true);
        Run("frames 125", "click MoreGame");
        Assert.Contains("more-games page", log.ToString());
    }

    [Fact]
    public void Level_select_opens_level_one_on_first_run_and_loads_its_scene()
    {
        Launch(true);
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.Equal("1", Get<Text>("Level1Text").text);
        Assert.True(Get<Button>("Level1").interactable && !Get<Button>("Level2").interactable);
        Run("click Level1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(GameDateManager.instance.isShowNextAd);
    }

    [Fact]
    public void Level_select_opens_saved_levels_and_colours_saved_stars()
    {
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("2", 2);
        Launch(true);
        // A saved Level of 2 unlocks levels 1 and 2, and key "2" holding 2 colours the first two
        // stars of level two yellow.
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Get<Button>("Level" + i).interactable));
        Assert.Equal(new[] { Color.yellow, Color.yellow, Color.white }, new[] { 1, 2, 3 }.Select(s => Get<Image>("Level2Star" + s).color));
        Run("click Level2");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Level_start_shows_the_flagged_ad_once_and_starts_the_run()
    {
        Play();
        // Entry 0 is the home ad, so entry 1 is the ad flagged by the level click, shown once the
        // level starts.
        Run("frames 5");
        Assert.Equal(2, ad.during.Count);
        Assert.Equal("time 0, buttons on 0 of 0, muted 0", ad.during[1]);
        Assert.True(GameController.startGame && !GameDateManager.instance.isShowNextAd && Time.timeScale == 1);
    }

    [Fact]
    public void Runner_moves_forward_and_a_drag_moves_it_sideways()
    {
        var player = Play();
        var body = player.GetComponent<Rigidbody>();
        // The run starts with a fixed velocity of -30 on x and -10 on y.
        Assert.Equal(new Vector3(-30, -10, 0), body.velocity);
        float x = player.transform.position.x;
        Assert.True(x < 0);
        Run("drag 40");
        // Two frames of forward motion, -0.5 each, and 40 px × 1/60 s × 1.5 of drag.
        Assert.Equal(x - 1 + 1, player.transform.position.x, 3);
    }

    [Fact]
    public void Pads_jump_and_sound_and_obstacles_clear_the_jump()
    {
        var player = Play();
        var body = player.GetComponent<Rigidbody>();
        Run("hit mafukas");
        // The mafukas pad only plays the jump sound; its trigger stays active and no jump flag is
        // set.
        Assert.True(player.jumoas.isPlaying && Trigger("mafukas").activeSelf && !PlayerController.jump1);
        Run("hit jump1");
        // After jump1, velocity zeroed here stays zero on the next frame, so forward motion is no
        // longer reapplied.
        body.velocity = default;
        Run("frames 1");
        Assert.Equal(default, body.velocity);
        Assert.True(PlayerController.jump1 && !Trigger("jump1").activeSelf);
        Assert.Equal("jump1", player.GetComponent<Animator>().trigger);
        // Hitting an obstacle clears jump1, sets shake, hides the obstacle and restores the
        // starting velocity.
        Run("hit Building", "frames 1");
        Assert.True(!PlayerController.jump1 && PlayerController.shake && !Trigger("Building").activeSelf);
        Assert.Equal(new Vector3(-30, -10, 0), body.velocity);
    }

    [Fact]
    public void Jump2_keeps_the_velocity_driven_and_jump3_leaves_it_quiet_while_sound_is_off()
    {
        Launch(true);
        // Sound is switched off on the menu before entering the level, so jump2 must not play its
        // sound.
        Run("frames 125", "click SoundBtn", "click Level1", "frames 1", "hit jump2");
        var player = Get<PlayerController>("Player");
        var body = player.GetComponent<Rigidbody>();
        body.velocity = default;
        Run("frames 1");
        // Unlike jump1, jump2 puts the x velocity back to -30 even after it was zeroed.
        Assert.True(player.check && PlayerController.jump2 && body.velocity.x == -30 && !player.jumoas.isPlaying);
        Run("hit jump3");
        body.velocity = default;
        Run("frames 1");
        Assert.Equal(default, body.velocity);
        Assert.Equal("jump3", player.GetComponent<Animator>().trigger);
    }

    [Fact]
    public void Game_over_shows_the_ad_muted_and_paused_then_restores_and_freezes()
    {
        var player = Play();
        Run("hit GameOver");
        // During the game-over ad two sources are muted and time is 0; after it everything is
        // unmuted and time is back to 1.
        Assert.Equal("time 0, buttons on 0 of 0, muted 2", ad.during.Last());
        Assert.Equal("time 1, buttons on 0 of 0, muted 0", State());
        float x = player.transform.position.x;
        Run("frames 5");
        Assert.True(GameController.finishGameLose && !GameController.startGame);
        // FreezeAll is why the x position below does not change over five frames.
        Assert.Equal(RigidbodyConstraints.FreezeAll, player.GetComponent<Rigidbody>().constraints);
        Assert.Equal(x, player.transform.position.x);
    }

    [Fact]
    public void A_stall_ends_the_run_once()
    {
        var player = Play();
        // After Finish, 190 frames pass without a new ad, by frame 210 the game-over ad has shown,
        // and 300 more frames add none.
        Run("hit Finish", "frames 190");
        Assert.Equal(2, ad.during.Count);
        Run("frames 20");
        Assert.Equal(3, ad.during.Count);
        Run("frames 300");
        Assert.Equal(3, ad.during.Count);
        Assert.True(GameController.finishGameLose);
    }

    [Fact]
    public void Finish_freezes_the_body()
    {
        var player = Play();
        Run("hit Finish");
        float x = player.transform.position.x;
        Run("frames 3");
        Assert.Equal(x, player.transform.position.x);
        // Reaching Finish stops the body without marking the run as lost.
        Assert.False(GameController.finishGameLose);
    }

    [Fact]
    public void Wheel_spins_ten_degrees_a_frame_unless_stopped()
    {
        Play();
        var wheel = Get<RotateWeel>("Wheel");
        float x = wheel.transform.eulerAngles.x;
        Run("frames 3");
        // Three frames at 10 degrees each add 30 degrees, compared to three decimal places.
        Assert.Equal(x + 30, wheel.transform.eulerAngles.x, 3);
        wheel.stop = true;
        Run("frames 3");
        Assert.Equal(x + 30, wheel.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void Loading_dots_centre_and_hop_in_turn()
    {
        Launch(true);
        // Four dots spaced 48.9 apart and centred on zero sit at ±24.45 and ±73.35.
        Assert.Equal(new[] { -73.35, -24.45, 24.45, 73.35 }, new[] { 1, 2, 3, 4 }.Select(i => Math.Round(Find("Dot" + i).transform.localPosition.x, 2)));
        Run("frames 17");
        // After 17 frames Dot1 is at height 20; by frame 39 it is back at 0 and Dot2 has risen.
        Assert.Equal(20, Find("Dot1").transform.localPosition.y, 0);
        Run("frames 22");
        Assert.True(Find("Dot1").transform.localPosition.y == 0 && Find("Dot2").transform.localPosition.y > 0);
    }

    [Fact]
    public void Loading_dots_centre_an_odd_count()
    {
        Program.Start();
        // A fifth dot added under Loading before the first frame is laid out with the others: 0,
        // ±48.9 and ±97.8.
        new GameObject("Dot5", typeof(RectTransform)).transform.SetParent(Find("Loading").transform);
        Run("frames 1");
        Assert.Equal(new[] { -97.8, -48.9, 0, 48.9, 97.8 }, new[] { 1, 2, 3, 4, 5 }.Select(i => Math.Round(Find("Dot" + i).transform.localPosition.x, 2)));
    }

    [Fact]
    public void Fading_tip_hides_below_four_tenths_alpha()
    {
        Launch(true);
        // The tip panel is still present after 60 frames and gone by 80.
        Run("frames 60");
        Assert.True(Find("TipPanel"));
        Run("frames 20");
        Assert.False(Find("TipPanel"));
    }

    [Fact]
    public void Thumbnails_show_two_games_at_their_size_and_navigate_to_the_pick()
    {
        Launch(true);
        // Thumbnails appear only after their images load, so the test polls instead of running a
        // fixed number of frames.
        Until(() => Get<Image>("Thumb1").sprite && Get<Image>("Thumb2").sprite);
        Assert.NotSame(Get<Image>("Thumb1").sprite, Get<Image>("Thumb2").sprite);
        var game = TORBELIO.forgames.Single(g => g.sprite == Get<Image>("Thumb1").sprite);
        byte[] png = File.ReadAllBytes(new Uri(game.thumb).LocalPath);
        // A PNG file stores its width as a big-endian int at byte 16 and its height at byte 20,
        // inside the IHDR chunk, so the sprite must match the file's pixel size.
        Assert.Equal(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), game.sprite.rect.width);
        Assert.Equal(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)), game.sprite.rect.height);
        Run("click Thumb1");
        Assert.Contains("game-moregames " + game.id, log.ToString());
    }

    [Fact]
    public void Thumbnails_reuse_the_cached_sprite_and_keep_the_old_one_when_a_download_fails()
    {
        Program.Start();
        TORBELIO.forgames.RemoveAt(2);
        Until(() => TORBELIO.forgames.All(g => g.sprite));
        // Every game now points at a file that does not exist, so any fresh load will fail.
        TORBELIO.forgames.ForEach(g => g.thumb = "file:///missing.png");
        var thumb = Find("Thumb1");
        var image = thumb.GetComponent<Image>();
        image.sprite = null;
        // Turning the object off and on runs its enable handling again, which picks a game and,
        // with a cached sprite, uses it without loading.
        thumb.SetActive(false);
        thumb.SetActive(true);
        Run("frames 1");
        Assert.Contains(image.sprite, TORBELIO.forgames.Select(g => g.sprite));

        var old = image.sprite;
        // With no cached sprites a load is forced and fails; the test waits for the logged failure
        // and then checks that the image kept its previous sprite.
        TORBELIO.forgames.ForEach(g => g.sprite = null);
        thumb.SetActive(false);
        thumb.SetActive(true);
        Until(() => log.ToString().Contains("missing.png"));
        Assert.Same(old, image.sprite);
    }

    [Fact]
    public void Logo_navigates_unless_isGD_and_More_always()
    {
        Launch(true);
        Run("click LogoBtn");
        Assert.Contains("game-logo runner", log.ToString());
        TORBELIO.Instance.isGD = true;
        // Clearing the log keeps the earlier logo message from satisfying the checks below.
        log.GetStringBuilder().Clear();
        Run("click LogoBtn", "click MoreBtn");
        Assert.DoesNotContain("game-logo", log.ToString());
        Assert.Contains("game-moregames runner", log.ToString());
    }

    [Fact]
    public void Hidden_page_pauses_and_visible_resumes_unless_an_ad_plays()
    {
        Launch(true);
        Run("page hidden");
        Assert.True(Time.timeScale == 0 && AudioListener.pause);
        // Volume lowered while hidden is put back to 1 when the page becomes visible.
        AudioListener.volume = 0.5f;
        Run("page visible");
        Assert.True(Time.timeScale == 1 && !AudioListener.pause && AudioListener.volume == 1);
        // While an ad is flagged as playing, hiding the page neither pauses time nor pauses audio.
        TORBELIO.Instance.ADisPlaying = true;
        Run("page hidden");
        Assert.True(Time.timeScale == 1 && !AudioListener.pause);
    }

    [Fact]
    public void The_first_manager_is_the_instance_and_a_duplicate_is_destroyed()
    {
        Launch(true);
        Assert.Same(Get<R_UIManager>("UIManager"), R_UIManager.Instance);
        var portal = TORBELIO.Instance;
        // A second portal added later is destroyed within one frame, and the first one stays the
        // instance.
        new GameObject("Portal2").AddComponent<TORBELIO>();
        Run("frames 1");
        Assert.False(Find("Portal2"));
        Assert.Same(portal, TORBELIO.Instance);
    }
}
