// The start: a console host doing Unity's part. It builds the AR scene, runs its frames and turns typed lines into input.
using System;
using System.IO;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scene
{
    public static TrackManager manager;
    public static ImageTrackerBehaviour tracker;
    public static GameObject camera, kuang, panel;
    public static AudioSource sound, music;
    static float spread;

    public static void Build()
    {
        Frames.Reset();
        SceneManager.scene = "AR";
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cards")).FullName;
        spread = 100;
        camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 0, -10);
        var place = Make("move", camera);
        place.transform.localPosition = new Vector3(3, 2, 10);
        tracker = Make("ImageTracker").AddComponent<ImageTrackerBehaviour>();
        var audio = Make("Audio");
        sound = audio.AddComponent<AudioSource>();
        audio.AddComponent<PlayAudio>();
        Make("Capture").AddComponent<Captures>();
        var back = Make("BackMusic");
        music = back.AddComponent<AudioSource>();
        back.AddComponent<StartBackMusic>().clips = new[] { new AudioClip { name = "start" }, new AudioClip { name = "ar" } };
        kuang = Make("kuang");
        panel = Make("CardPanel");
        var tween = panel.AddComponent<TweenTransform>();
        (tween.from, tween.to, tween.duration, tween.enabled) = (new Vector3(-5, 0, 0), Vector3.zero, 0.5f, false);
        panel.transform.localPosition = tween.from;
        var effect = Make("Effect").AddComponent<NcAttachPrefab>();
        effect.enabled = false;

        // Resources: the card target, one model for every card, the sounds and the save panel.
        var track = Make("Track", null, false);
        track.AddComponent<EasyImageTargetBehaviour>();
        var plane = Make("Plane", track);
        plane.transform.localPosition = new Vector3(0, 0, 1);
        plane.AddComponent<Renderer>().enabled = false;
        plane.AddComponent<Collider>().enabled = false;
        Resources.assets["Track"] = track;
        var root = Make("model", null, false);
        var model = Make("Model", root);
        model.AddComponent<Collider>();
        var clips = new[] { "clip0", "clip1", "clip2", "loop0", "loop1", "loop2", "over" }
            .Select(n => new AnimationClip { name = n, length = 1, wrapMode = n.StartsWith("loop") ? WrapMode.Loop : WrapMode.Once }).ToArray();
        var animation = model.AddComponent<Animation>();
        foreach (var c in clips)
        {
            animation.AddClip(c, c.name);
        }
        var m = root.AddComponent<ModelAnimtaion>();
        (m.ModelScale, m.Model, m.isFirst, m.isOver, m.OverAni) = (root.transform, model, true, true, clips[6]);
        (m.Ani, m.AniLoop) = (clips[..3], clips[3..6]);
        (m.Nc, m.LoopNc) = (Enumerable.Repeat(Particles("Nc"), 3).ToArray(), Enumerable.Repeat(Particles("LoopNc"), 3).ToArray());
        m.Ncparent = m.LoopNcP = Enumerable.Repeat(model.transform, 3).ToArray();
        for (int i = 1; i < 27; i++)
        {
            Resources.assets["model/" + i] = root;
            Resources.assets["audio/" + i] = new AudioClip { name = i + "" };
        }
        Resources.assets["SaveImage"] = Make("SaveImage", null, false);

        // As a loaded scene, TrackManager has its fields before its Awake.
        var holder = Make("TrackManager", null, false);
        manager = holder.AddComponent<TrackManager>();
        (manager.move, manager.imt, manager.kuang, manager.pt, manager.np) = (place.AddComponent<move>(), tracker, kuang, tween, effect);
        holder.SetActive(true);
        Frames.Step();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.SetActive(active);
        g.transform.parent = parent?.transform;
        return g;
    }

    static GameObject Particles(string name)
    {
        var g = Make(name, null, false);
        g.AddComponent<ParticeManager>();
        g.AddComponent<ParticleSystem>();
        return g;
    }

    public static ModelAnimtaion Model => manager.LoadGame.Values.FirstOrDefault(g => g)?.GetComponent<ModelAnimtaion>();

    static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 30); i++)
        {
            Frames.Step();
        }
    }

    // Runs one typed line and the frames it takes; false for a line that is no command.
    public static bool Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
        var m = Model;
        switch (w[0])
        {
            case "show" when w[1] != "":
                tracker.card = w[1];
                break;
            case "hide" when w[1] == tracker.card:
                tracker.card = null;
                break;
            case "tap" when float.TryParse(w[1] == "" ? "0" : w[1], out var held):
                var at = (m ? m.Model.transform.position : Vector3.zero) - camera.transform.position;
                Input.mousePosition = new Vector3(at.x, at.y, 0);
                Input.mouseDown = true;
                if (held > 0)
                {
                    Frames.Step();
                    Wait(held);
                }
                Input.mouseUp = true;
                break;
            case "pinch" when w[1] is "out" or "in":
            case "swipe" when w[1] is "left" or "right":
                for (int i = 0; i < 3; i++)
                {
                    spread += w[1] == "out" ? 10 : -10;
                    var d = new Vector2(w[1] == "right" ? 10 : -10, 0);
                    Input.touches = w[0] == "swipe" ? new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = d } }
                        : new[] { new Touch { phase = TouchPhase.Moved }, new Touch { phase = TouchPhase.Moved, position = new Vector2(spread, 0) } };
                    Frames.Step();
                }
                return true;
            case "up":
            case "down":
                Input.keys.Add(w[0] == "up" ? KeyCode.UpArrow : KeyCode.DownArrow);
                break;
            case "wait" when float.TryParse(w[1], out var s):
                Wait(s);
                return true;
            case "capture": manager.Capture(); break;
            case "save": manager.SaveImage(""); break;
            case "cardui": manager.OpenCardUI(); break;
            case "closecard": manager.CloseCard(); break;
            case "opencard": manager.OpenCard(); break;
            case "go": manager.Go(); break;
            case "back": manager.Back(); break;
            case "stop": m?.Stop(); break;
            case "pause": m?.Pause(); break;
            case "play": m?.Play(); break;
            default:
                return false;
        }
        Frames.Step();
        return true;
    }

    public static string Status()
    {
        var m = Model;
        var a = m ? m.Model.GetComponent<Animation>() : new Animation();
        var p = m ? m.GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[0];
        var target = tracker.targets.Find(t => t && t.Name == m?.name);
        return $"scene {SceneManager.scene} | targets {tracker.targets.Count(t => t)} | model {(m ? $"{m.name} at {m.transform.position.x:0.##},{m.transform.position.y:0.##}" : "none")}"
            + $" | hint {(kuang && kuang.activeSelf ? "on" : "off")} | IsTrack {TrackManager.IsTrack} | target {(target && target.GetComponentsInChildren<Renderer>()[0].enabled ? "on" : "off")}"
            + $" | scale {(m ? $"{m.ModelScale.localScale.x:0.###}/{m.Model.transform.localScale.x:0.###}" : "-")} | y {(m ? m.Model.transform.rotation.eulerAngles.y : 0)}"
            + $" | clip {a.clips.Keys.FirstOrDefault(a.IsPlaying) ?? "-"} | particles {p.Length} x{p.Select(x => x.startSize).FirstOrDefault():0.###}"
            + $" | sound {(sound && sound.isPlaying ? sound.clip.name : "-")} | music {(music.isPlaying ? music.clip.name : "-")}"
            + $" | panel {panel.transform.localPosition.x:0.##} | saves {(GameObject.Find("SaveImage(Clone)") ? 1 : 0)}";
    }

    static void Main()
    {
        Build();
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Run(line) ? Status() : "usage: show N | hide N | tap [seconds] | pinch out|in | swipe left|right | up | down | wait S"
                + " | capture | save | cardui | closecard | opencard | go | back | stop | pause | play");
        }
    }
}
