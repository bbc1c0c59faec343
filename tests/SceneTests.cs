/*
 * Builds the scene afresh for every test through the constructor, then drives it with text
 * commands passed to Scene.Run and with single frame steps, and checks model loading, growth,
 * clips, particles, zoom, turning, capture, panels and scene changes. The static helpers read the
 * current model through Scene.Model, so they only give results after a "show" command has loaded
 * one. Run fails the test on the first command that Scene.Run rejects and names that command in
 * the message.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// What the AR scene does, each through the example's scene; one class, so they run one at a time.
public class SceneTests
{
    public SceneTests() => Scene.Build();

    static ModelAnimtaion M => Scene.Model;
    static Animation A => M.Model.GetComponent<Animation>();
    /// <summary>
    /// This is the first clip key for which IsPlaying is true, or null when none plays, and
    /// TapCycle compares successive values of it to notice a change.
    /// </summary>
    static string Clip => A.clips.Keys.FirstOrDefault(A.IsPlaying);
    static float Scale => M.Model.transform.localScale.x;
    /// <summary>
    /// Particle instances are matched by name with "(Clone)" appended, and the array is empty when
    /// none exist.
    /// </summary>
    static ParticleSystem[] Particles(string name) => M.GetComponentsInChildren<ParticleSystem>().Where(p => p.name == name + "(Clone)").ToArray();

    static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Assert.True(Scene.Run(line), line);
        }
    }

    // Taps, then lists the clips that play in the next 3.3 s, each with the tap particles alive as it starts.
    static string TapCycle()
    {
        Run("tap");
        // Both start as the clip that is playing just after the tap, so the text begins with it,
        // and each later change adds a space, the new clip and the number of Nc particles alive at
        // that frame.
        var (last, seen) = (Clip, Clip);
        // last is refreshed only after the append, so a clip that lasts many frames is recorded
        // once.
        for (int i = 0; i < 100; i++, last = Clip)
        {
            Frames.Step();
            seen += Clip == last ? "" : " " + Clip + ":" + Particles("Nc").Length;
        }
        return seen;
    }

    [Fact]
    public void Start_binds_26_targets_with_music_and_frame_hint()
    {
        Assert.Equal(26, Scene.tracker.targets.Count);
        Assert.Equal("ar", Scene.music.clip.name);
        Assert.True(Scene.kuang.activeSelf);
        Assert.False(TrackManager.IsTrack);
    }

    [Fact]
    public void Card_in_view_loads_its_model_one_at_a_time()
    {
        Run("show 3");
        var first = M.gameObject;
        Assert.Equal("3", first.name);
        // Every component after the first one found under the card must be enabled once it is in
        // view; the hide test checks the opposite and passes true so that inactive children are
        // included.
        Assert.All(GameObject.Find("3").GetComponentsInChildren<Behaviour>().Skip(1), b => Assert.True(b.enabled));
        Assert.False(Scene.kuang.activeSelf);
        Assert.True(TrackManager.IsTrack);
        Run("show 5");
        Assert.Equal("5", Assert.Single(Scene.manager.LoadGame).Key);
        // Showing card 5 leaves a single LoadGame entry, and the model of card 3 is gone.
        Assert.True(first == null);
    }

    [Fact]
    public void Card_out_of_view_moves_the_model_off_and_back()
    {
        Run("show 3", "wait 1", "hide 3", "wait 2");
        var model = M.transform;
        // After it has been hidden for 2 s, the model sits at x 3, y 2, and showing the card again
        // reuses the same transform with x back at 0.
        Assert.Equal((3f, 2f), (model.position.x, model.position.y));
        Assert.All(GameObject.Find("3").GetComponentsInChildren<Behaviour>(true).Skip(1), b => Assert.False(b.enabled));
        Run("show 3");
        Assert.Same(model, M.transform);
        Assert.Equal(0, model.position.x);
    }

    [Fact]
    public void Model_grows_in_with_first_particle_clip_and_sound()
    {
        Run("show 3");
        Assert.Equal(0, M.ModelScale.localScale.x);
        Run("wait 1");
        // Growth takes about a second: the scale is 0 just after show and within two decimals of 1
        // after wait 1.
        Assert.Equal(1, M.ModelScale.localScale.x, 2);
        Assert.True(Particles("Nc").Single().isPlaying);
        Assert.Equal("clip0", Clip);
        Assert.Equal("3", Scene.sound.clip.name);
    }

    [Fact]
    public void Tap_queues_the_next_clip_behind_the_loop()
    {
        Run("show 3", "wait 2", "tap 0.4", "wait 1");
        Assert.Equal("loop0", Clip);
        Run("tap");
        Assert.Equal("loop0", Clip);
        // Forcing the sound off lets the queued tap go ahead, while the tap made with sound
        // playing had left loop0 in place.
        Scene.sound.isPlaying = false;
        Run("wait 1");
        Assert.Equal("clip1", Clip);
        Assert.Single(Particles("Nc"));
        Run("tap");
        Assert.True(Scene.sound.isPlaying);
        Run("wait 1.1");
        Assert.Equal("loop1", Clip);
    }

    [Fact]
    public void Clip_end_plays_its_loop_and_loop_particles()
    {
        Run("show 3", "wait 2");
        Assert.Equal("loop0", Clip);
        Assert.True(Particles("LoopNc").Single().isPlaying);
    }

    [Fact]
    public void Pinch_zooms_with_particles_bouncing_at_the_start_scale()
    {
        Run("show 3", "wait 1", "pinch out");
        // Pinch out gives the model scale and the Nc start size the same value, 1.0612, but pinch
        // in sets them apart, at 0.9939 and 0.9377.
        Assert.Equal(1.0612, Scale, 3);
        Assert.Equal(1.0612, Particles("Nc")[0].startSize, 3);
        Run("pinch in");
        Assert.Equal(0.9939, Scale, 3);
        Assert.Equal(0.9377, Particles("Nc")[0].startSize, 3);
    }

    [Fact]
    public void Swipe_turns_the_model()
    {
        Run("show 3", "wait 1", "swipe right");
        // Each swipe turns the model 6 degrees about y, negative for right and positive for left,
        // so one right followed by two lefts ends at 6.
        Assert.Equal(-6, M.Model.transform.rotation.eulerAngles.y);
        Run("swipe left", "swipe left");
        Assert.Equal(6, M.Model.transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void Arrow_keys_step_the_zoom()
    {
        Run("show 3", "wait 1", "up");
        // One up step gives a scale of 1.06 but a start size of only 1.02, and one down from there
        // gives 0.9964 and 0.9588.
        Assert.Equal(1.06, Scale, 3);
        Assert.Equal(1.02, Particles("Nc")[0].startSize, 3);
        Run("down");
        Assert.Equal(0.9964, Scale, 3);
        Assert.Equal(0.9588, Particles("Nc")[0].startSize, 3);
    }

    [Fact]
    public void Stop_pause_and_play_hide_and_restore_the_model()
    {
        Run("show 3", "wait 2", "pause");
        Assert.Equal(0, M.ModelScale.localScale.x);
        Run("play");
        Assert.Equal(1, M.ModelScale.localScale.x, 2);
        Run("stop");
        Assert.Equal((0f, null), (M.ModelScale.localScale.x, Clip));
        // Only one 0.06 step shows in the final 1.06, so the up sent while stopped changes
        // nothing.
        Run("up", "play", "up");
        Assert.Equal((1.06, "loop0"), (Math.Round(Scale, 3), Clip));
        Assert.Equal(1, M.ModelScale.localScale.x, 2);
    }

    [Fact]
    public void Capture_writes_a_screenshot_and_ignores_that_frame_s_tap()
    {
        Run("show 3", "wait 2");
        var shots = Directory.GetFiles(Application.persistentDataPath).Length;
        Scene.manager.Capture();
        // The isCap flag is set at once, and within the next frames one file is written, the flag
        // clears and the tap sent meanwhile starts nothing, so loop0 keeps playing.
        Assert.True(ModelAnimtaion.isCap);
        Run("tap", "wait 1");
        Assert.Equal(shots + 1, Directory.GetFiles(Application.persistentDataPath).Length);
        Assert.False(ModelAnimtaion.isCap);
        Assert.Equal("loop0", Clip);
    }

    [Fact]
    public void Save_panel_is_shown_once()
    {
        Run("save", "save");
        // The two saves leave a single panel, since destroying the one that Find returns leaves
        // none, and once it is gone a further save makes a new one.
        UnityEngine.Object.Destroy(GameObject.Find("SaveImage(Clone)"));
        Assert.Null(GameObject.Find("SaveImage(Clone)"));
        Run("save");
        Assert.NotNull(GameObject.Find("SaveImage(Clone)"));
    }

    [Fact]
    public void Card_panel_slides_in_and_out()
    {
        Run("cardui", "wait 1");
        // The card panel reaches local x 0 within a second of cardui and returns to -5 within a
        // second of closecard.
        Assert.Equal(0, Scene.panel.transform.localPosition.x);
        Run("closecard", "wait 1");
        Assert.Equal(-5, Scene.panel.transform.localPosition.x);
    }

    [Fact]
    public void Links_open_the_card_picture_and_follow_page()
    {
        // Each opened link is expected as an "open" line on standard output, so Console.Out is
        // swapped for a StringWriter and restored before the assertion.
        var (output, console) = (new StringWriter(), Console.Out);
        Console.SetOut(output);
        Run("opencard", "go");
        Console.SetOut(console);
        Assert.Equal("open http://www.cardshop.example/download/Card.png\nopen " + PathUrl.GzUrl + "\n", output.ToString());
    }

    [Fact]
    public void Back_plays_start_music_and_loads_init()
    {
        Run("back");
        Assert.Equal(("init", "start"), (SceneManager.scene, Scene.music.clip.name));
        // Loading init removes the manager and the frame hint, while the StartBackMusic instance
        // still exists.
        Assert.True(Scene.manager == null && Scene.kuang == null);
        Assert.True(StartBackMusic.instance);
    }

    [Fact]
    public void Tap_sequence_wraps_to_clip0_after_over_or_else_to_clip1()
    {
        Run("show 3", "wait 2");
        // On each pass a tap moves from a loop to the next clip and then its loop, with one Nc
        // particle alive as the clip starts and none by its loop. While isFirst is true, loop2
        // passes through over back to clip0, and once it is false, loop2 wraps to clip1.
        Assert.Equal("loop0 clip1:1 loop1:0", TapCycle());
        Assert.Equal("loop1 clip2:1 loop2:0", TapCycle());
        Assert.Equal("loop2 over:0 clip0:0 loop0:0", TapCycle());
        M.isFirst = false;
        Assert.Equal("loop0 clip1:1 loop1:0", TapCycle());
        Assert.Equal("loop1 clip2:1 loop2:0", TapCycle());
        Assert.Equal("loop2 clip1:1 loop1:0", TapCycle());
    }

    [Fact]
    public void Input_is_ignored_until_the_model_has_grown_in()
    {
        // The up and the tap sent before the model has grown in change nothing: no sound starts,
        // the scale stays at 1 and the clip moves on to loop0 by itself.
        Run("show 3", "up", "tap");
        Assert.False(Scene.sound.isPlaying);
        Run("wait 2");
        Assert.Equal((1f, "loop0"), (Scale, Clip));
    }

    [Fact]
    public void Zoom_bounces_back_at_both_bounds()
    {
        Run("show 3", "wait 1");
        for (int i = 0; i < 12; i++)
        {
            Run("up");
        }
        // Twelve up steps reach 2.012, and one more goes past the upper bound and bounces back to
        // 1.891.
        Assert.Equal(2.012, Scale, 3);
        Run("up");
        Assert.Equal(1.891, Scale, 3);
        for (int i = 0; i < 11; i++)
        {
            Run("down");
        }
        // Eleven downs bring the scale to 0.9576, and one more goes below the lower bound and
        // bounces up to 1.0151.
        Assert.Equal(0.9576, Scale, 3);
        Run("down");
        Assert.Equal(1.0151, Scale, 3);
    }
}
