// The start: plays the host's part. It builds, in code, the scene that mainSceneScript and musicScript
// expect, then reads commands from standard input, runs frames and prints a status line after each.
using System;
using System.Linq;
using UnityEngine;

public static class Example
{
    const string Usage = "usage: pref NAME VALUE | platform NAME | axis NAME VALUE | key NAME | touch X Y PHASE [N] | wait N | cars | hud";

    // The scene as loading mainScene would give it; its Start runs with the first frame.
    public static mainSceneScript Scene()
    {
        // Loading empties the object list, so it must come before any object is made; the level
        // name it sets is also what Frames and Main check to keep running.
        Application.LoadLevel("mainScene");
        // GUI elements are placed as fractions of this size, so the screen centre, where every
        // element stands, is at pixel (640, 360).
        Screen.SetResolution(1280, 720, true);
        // The round opens behind the GO button, with the clock frozen.
        Time.timeScale = 0;
        // Main is handed the scene before any frame runs, so it reads the fields that Start fills
        // on the first frame.
        var main = new GameObject("mainScene").AddComponent<mainSceneScript>();
        main.botsCount = 4;
        main.vehicles = new GameObject[3];
        for (int i = 0; i < main.vehicles.Length; i++)
        {
            var car = new GameObject("car" + i);
            // The cars are templates: inactive, so the frame loop gives them no FixedUpdate and no
            // collisions, and the copies made from them are what drive.
            car.SetActive(false);
            var control = car.AddComponent<CarControl>();
            // Two cars touch when their centres come closer than 3 units, the sum of both radii.
            car.AddComponent<SphereCollider>().radius = 1.5f;
            control.marker = new GameObject("marker");
            control.marker.transform.parent = car.transform;
            control.marker.AddComponent<Renderer>();
            control.PoV = new GameObject("PoV").transform;
            control.PoV.parent = car.transform;
            // The camera view sits 3 up and 6 behind the car, so the camera that copies it trails
            // the car.
            control.PoV.localPosition = new Vector3(0, 3, -6);
            main.vehicles[i] = car;
        }
        // Spawn points on a ring of radius 20, facing its centre.
        main.playerResps = new GameObject[5];
        for (int i = 0; i < main.playerResps.Length; i++)
        {
            main.playerResps[i] = new GameObject("resp" + i);
            // Spawn point i is turned 72 * i degrees, so the five points split the full circle
            // evenly.
            main.playerResps[i].transform.rotation = Quaternion.Euler(0, 72 * i, 0);
            // Rotating (0, 0, -20) puts each point 20 units out; for i = 0 that gives (0, 0, -20)
            // facing +z, which points at the origin.
            main.playerResps[i].transform.position = main.playerResps[i].transform.rotation * new Vector3(0, 0, -20);
        }
        main.camera = new GameObject("Main Camera");
        main.camera.AddComponent<followTargetCar>();
        main.minimapCamera = new GameObject("minimapCamera");
        // Each GUI element by its field's name, centred on the screen; the panels start hidden.
        foreach (var f in typeof(mainSceneScript).GetFields().Where(f => f.FieldType == typeof(GUITexture) || f.FieldType == typeof(GUIText)))
        {
            var element = new GameObject(f.Name);
            element.transform.position = new Vector3(0.5f, 0.5f, 0);
            f.SetValue(main, f.FieldType == typeof(GUIText) ? element.AddComponent<GUIText>() : element.AddComponent<GUITexture>());
            // The listed result panels and the reward badge begin inactive, so the hud command
            // leaves them out until the game turns them on.
            element.SetActive(!new[] { "playerLoose", "playerWin", "secondPlace", "thirdPlace", "fivePoints" }.Contains(f.Name));
        }
        for (int i = 1; i <= 4; i++)
            new GameObject("bot" + i + "health").AddComponent<GUIText>();
        var music = new GameObject("music");
        var musicScript = music.AddComponent<musicScript>();
        musicScript.musicPlaying = music.AddComponent<AudioSource>();
        // Blank placeholder clips of 3, 4 and 5 seconds.
        musicScript.musicClips = Enumerable.Range(3, 3).Select(s => AudioClip.Create("track" + s, 44100 * s, 2, 44100, false)).ToArray();
        return main;
    }

    /// <summary>
    /// The touches are set again on each frame because a frame clears Input when it ends. The loop
    /// stops early once the level changes, for example to the garage.
    /// </summary>
    static void Frames(int count, params Touch[] touches)
    {
        for (int i = 0; i < count && Application.loadedLevelName == "mainScene"; i++)
        {
            Input.touches = touches;
            Engine.Frame();
        }
    }

    static void Main()
    {
        var main = Scene();
        string line;
        while (Application.loadedLevelName == "mainScene" && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one separator, and a blank line gives no words at all.
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A blank line gives null here, which falls to the default case.
                switch (w.FirstOrDefault())
                {
                    case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break;
                    case "platform": Application.platform = Enum.Parse<RuntimePlatform>(w[1]); break;
                    case "axis": Input.axes[w[1]] = float.Parse(w[2]); break;
                    // A key counts as pressed only for the single frame that is run here, because
                    // the frame clears the key set when it ends.
                    case "key": Input.keys.Add(Enum.Parse<KeyCode>(w[1])); Frames(1); break;
                    case "wait": Frames(int.Parse(w[1])); break;
                    case "touch":
                        // The optional fifth word gives the number of frames the same touch is
                        // held; with no fifth word the touch lasts one frame.
                        Frames(w.Length > 4 ? int.Parse(w[4]) : 1, new Touch { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])), phase = Enum.Parse<TouchPhase>(w[3]) });
                        break;
                    case "cars":
                        // The player's car is listed first; a missing player car is dropped rather
                        // than dereferenced.
                        foreach (var car in main.bots.Prepend(main.currentVhicle).Where(c => c != null))
                        {
                            var c = car.GetComponent<CarControl>();
                            Console.WriteLine($"{car.name} at {car.transform.position} heading {car.transform.rotation.eulerAngles.y:F0} hp {c.hitPoints} alive {c.isAlife} marker {c.marker.renderer.material.color}"
                                + (c.human ? "" : $" target {c.target[c.currentWaypoint].name} health text '{c.carHealth.GetComponent<GUIText>().text}'"));
                        }
                        Console.WriteLine($"camera at {main.camera.transform.position}, minimap at {main.minimapCamera.transform.position} turned {main.minimapCamera.transform.rotation.eulerAngles}");
                        break;
                    case "hud":
                        foreach (var f in typeof(mainSceneScript).GetFields())
                        {
                            var v = f.GetValue(main);
                            // Collapsed elements, whose inset has no width or no height, are left
                            // out, as are inactive ones.
                            if (v is GUITexture t && t.gameObject.activeSelf && t.pixelInset.width > 0 && t.pixelInset.height > 0)
                                Console.WriteLine($"{f.Name} {t.pixelInset}");
                            if (v is GUIText text && text.gameObject.activeSelf)
                                Console.WriteLine($"{f.Name} '{text.text}'");
                        }
                        foreach (var bot in main.bots)
                            Console.WriteLine($"{bot.GetComponent<CarControl>().carHealth.name} '{bot.GetComponent<CarControl>().carHealth.GetComponent<GUIText>().text}'");
                        break;
                    // Continue skips the status line, so an unknown command prints only the usage
                    // text.
                    default: Console.WriteLine(Usage); continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(Usage);
                continue;
            }
            // After the level changes the scene's objects may be gone, so every player value is
            // read null-safely.
            var player = main.currentVhicle?.GetComponent<CarControl>();
            Console.WriteLine($"t={Time.timeSinceLevelLoad:F2} timeScale={Time.timeScale} paused={main.isPaused} over={main.isGameOver} place={main.place}"
                + $" hp={player?.hitPoints} torque={player?.inputTorque:F2} steer={player?.inputSteer:F2} roundMoney={player?.roundMoney}"
                + $" playerMoney={PlayerPrefs.GetInt("playerMoney")} level={Application.loadedLevelName}");
        }
    }
}
