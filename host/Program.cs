// The start: builds the title scene and the level scenes from the game's classes, as Unity's scene files
// would, then plays a frame for each line of held keys read from standard input and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code and drives the stub Engine from text. Boot registers Title as
/// scene 0 and Level as scenes 1 to 4, then loads scene 0. Step turns one input line into held keys
/// and a frame count, plays those frames at 0.02 s each, and returns Screen's text listing of the
/// active objects. The builders use Make, Add and Set to create objects and fill their serialized
/// fields by reflection before Awake runs. Each Level build refills the static pause canvas and
/// sliders, which Step reads to route pause commands to them and to GameplayManager.
/// </summary>
public static class Game
{
    /// <summary>
    /// Matches the stub's Time.fixedDeltaTime, so at timeScale 1 each frame adds 0.02 to the
    /// fixed-step backlog, passes the 0.0199 threshold once, and runs exactly one FixedUpdate.
    /// </summary>
    const float FrameTime = 0.02f;
    /// <summary>
    /// These point at the latest Level's objects. Once that scene is unloaded, the destroyed canvas
    /// compares equal to null under the stub's == operator, so Step stops treating lines as
    /// presses.
    /// </summary>
    static GameObject pauseCanvas;
    static Slider musicSlider, sfxSlider;

    public static int Main()
    {
        Boot();
        Console.Write(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.Write(Step(line));
            // Checked after printing, so the screen of the frame that quit is still written.
            if (Application.quitCode is int code) return code;
        }
        return 0;
    }

    public static void Boot()
    {
        Engine.Reset();
        Engine.scenes[0] = Title;
        // All four level indices build the same layout; only Engine.scene tells them apart.
        for (int i = 1; i <= 4; i++) Engine.scenes[i] = Level;
        // LoadScene only records the index. EndFrame then runs the Title builder and calls Awake
        // on its objects, but no frame is played, so Start and the first Update wait for the first
        // Step.
        SceneManager.LoadScene(0);
        Engine.EndFrame();
    }

    // A line: the KeyCode names held, and how many frames they are held; or a press on the pause canvas.
    public static string Step(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        var keys = new List<KeyCode>();
        // On an open pause canvas, a line whose first word is a command is consumed whole, and one
        // frame still runs with no key held. For example, "sfx 0.6" sets the slider, then plays a
        // single empty frame. Any other first word falls through to key parsing.
        if (pauseCanvas != null && pauseCanvas.activeInHierarchy && words.Length > 0 && Press(words)) words = new string[0];
        // The last number sets the frame count, and each KeyCode name, in any case, is held.
        // Numbers are tried first, so "10" never parses as a KeyCode value; "RightArrow 10" holds
        // RightArrow for ten frames.
        foreach (var word in words)
            if (int.TryParse(word, out int n)) frames = n;
            else if (Enum.TryParse(word, true, out KeyCode key)) keys.Add(key);
            else Console.WriteLine("? " + word);
        for (int i = 0; i < frames && Application.quitCode is null; i++)
        {
            // The same set is held every frame, so only the first frame reports the keys as down.
            // A key must be released for a line before it is down again.
            Input.Hold(keys);
            Engine.Frame(FrameTime);
        }
        return Screen();
    }

    static bool Press(string[] words)
    {
        switch (words[0])
        {
            case "music": musicSlider.value = float.Parse(words[1], CultureInfo.InvariantCulture); break;
            case "sfx": sfxSlider.value = float.Parse(words[1], CultureInfo.InvariantCulture); break;
            case "resume": GameplayManager.instance.Unpause(); break;
            case "title": GameplayManager.instance.ReturnToTitle(); break;
            case "quit": GameplayManager.instance.QuitGame(); break;
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// Walks the active objects in creation order and emits one line per visible feature, so one
    /// object can give several lines; the tests match on these prefixes.
    /// </summary>
    static string Screen()
    {
        var s = new StringBuilder();
        void Show(FormattableString line) => s.AppendLine(line.ToString(CultureInfo.InvariantCulture));
        Show($"scene {Engine.scene}");
        foreach (var g in Engine.objects.Where(g => g.activeInHierarchy))
        {
            if (g.CompareTag("Panel")) Show($"panel {g.name}");
            if (g.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled && r.sprite != null)
                Show($"sprite {g.name} {r.sprite.name} {At(g.transform.position)}");
            if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI t && t.enabled) Show($"text {g.name} {t.text}");
            if (g.GetComponent<Slider>() is Slider slider) Show($"slider {g.name} {slider.value}");
            if (g.GetComponent<ParticleSystem>() is ParticleSystem p && p.isPlaying)
                Show($"particles {g.name} {Round(p.shape.rotation.z)} {Round(p.shape.radius)} {At(p.shape.position)}");
            if (g.GetComponent<Light2D>() is Light2D light && light.enabled) Show($"light {g.name} {Round(light.pointLightOuterRadius)}");
        }
        return s.ToString();
    }

    /// <summary>
    /// Adding 0f turns a rounded -0 into +0, so -0.001 prints as 0 rather than -0.
    /// </summary>
    static float Round(float f) => MathF.Round(f, 2) + 0f;
    /// <summary>
    /// Only x and y are shown; (0.434, 2.462, 0) gives "0.43,2.46".
    /// </summary>
    static string At(Vector3 v) => FormattableString.Invariant($"{Round(v.x)},{Round(v.y)}");

    // Sets serialized fields by name, as Unity's scene loader does.
    static T Set<T>(T target, params object[] fields)
    {
        // Fields come in name, value pairs looked up on the runtime type. A name missing there
        // gives null from GetField, so SetValue throws, and a value of the wrong type throws too.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fields[i + 1]);
        return target;
    }

    /// <summary>
    /// Fields are set right after AddComponent and before EndFrame sends Awake, so the scripts see
    /// them as they would see serialized data.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new() => Set(g.AddComponent<T>(), fields);
    static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform);
        // Set after SetParent, so x and y are local to the parent.
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static TextMeshProUGUI Text(string name, string text, GameObject parent = null) =>
        Add<TextMeshProUGUI>(Make(name, 0, 0, parent), "text", text);

    static SFXManager Sounds()
    {
        var g = Make("SFX");
        g.AddComponent<AudioSource>();
        var fields = new List<object> { "sfxVolume", 0.8f };
        foreach (var clip in new[] { "starWake", "starHit", "ballHit", "notif", "menuClick" })
            fields.AddRange(new object[] { clip, Asset<AudioClip>(clip) });
        return Add<SFXManager>(g, fields.ToArray());
    }

    static void Title()
    {
        var music = Make("Music");
        music.AddComponent<AudioSource>();
        Add<MusicManager>(music, "musicVolume", 0.5f);
        Sounds();
        Text("Title", "Stars - 1 to 4: level, C: credits, E: exit");
        var credits = Make("CreditsPanel", tag: "Panel");
        Text("Credits", "Made by the Stars team", credits);
        Add<TitleController>(Make("TitleController"), "creditsPanel", credits, "sceneChangeDelay", 0.5f);
    }

    static void Level()
    {
        var hud = Make("HUD");
        Add<ScoreCounter>(Make("ScoreCounter"), "scoreText", Text("Score", "", hud), "pVals",
            Set(ScriptableObject.CreateInstance<PointValues>(), "starWake", 100, "starWhileAwake", 10, "moonChangePhase", 20, "moonFull", 50));
        var victory = Text("Victory", "Every star is awake!", hud);
        pauseCanvas = Make("PauseCanvas", tag: "Panel");
        musicSlider = Add<Slider>(Make("MusicSlider", 0, 0, pauseCanvas));
        sfxSlider = Add<Slider>(Make("SFXSlider", 0, 0, pauseCanvas));

        var ball = Make("Ball", tag: "MagicBall");
        Add<SpriteRenderer>(ball, "sprite", Asset<Sprite>("ball"));
        ball.AddComponent<Rigidbody2D>();
        Add<CircleCollider2D>(ball, "radius", 0.25f);
        var aura = Make("Aura", 0, 0, ball, "MagicAura");
        Add<SpriteRenderer>(aura, "sprite", Asset<Sprite>("aura"));
        Add<CircleCollider2D>(aura, "radius", 0.8f, "isTrigger", true);
        aura.AddComponent<ParticleSystem>();
        // The aura field names the child's AuraBehaviour. Instantiate remaps references inside the
        // copied tree, so each clone's ShotBallBehaviour points at the clone's own aura.
        Add<ShotBallBehaviour>(ball, "magicAura", aura.AddComponent<AuraBehaviour>(),
            "wakeBoostStrength", 1f, "terminalVelocity", 9f, "dragScale", 0.1f);
        // Taken out of Engine.objects, so the template gets no Awake, Start or Update, is never
        // drawn or unloaded, and lives only through the launcher's ball field.
        Engine.objects.Remove(ball);
        Engine.objects.Remove(aura);

        var launcher = Make("Launcher", 0, -4);
        var eye = Add<SpriteRenderer>(launcher, "sprite", Asset<Sprite>("closedEye"));
        var pointer = Make("Pointer", 0, 0, launcher).AddComponent<ParticleSystem>();
        pointer.Play();
        var controls = Add<LauncherControls>(launcher, "ball", ball, "maxAngle", 60f, "rotateSpeed", 50f, "launchSpeed", 10f,
            "launchRadius", 1f, "pointerParticles", pointer, "openEyeSprite", Asset<Sprite>("openEye"),
            "closedEyeSprite", eye.sprite, "maxPreviewRadius", 4f);

        var moon = Make("Moon", 2.5f, -1);
        moon.AddComponent<SpriteRenderer>();
        moon.AddComponent<ParticleSystem>();
        Add<CircleCollider2D>(moon, "radius", 0.6f);
        var phases = Enumerable.Range(0, 5).Select(i => Asset<Sprite>("moon" + i)).ToArray();

        var center = Set(ScriptableObject.CreateInstance<TrueCenter>(), "centerLocation", new Vector2(0, -8), "wrapAngle", 60f, "skySpeed", 0.5f);
        Sprite lit = Asset<Sprite>("litStar"), dim = Asset<Sprite>("dimStar");
        Material litGlow = Asset<Material>("lit"), dimGlow = Asset<Material>("dim");
        foreach (var (name, x, y, awake) in new[] { ("Star1", -2.5f, -1f, false), ("Star2", -1.5f, 0.5f, false), ("Star3", 1f, 0.5f, false), ("Star4", -10.5f, 1f, true) })
        {
            var star = Make(name, x, y);
            Add<Rigidbody2D>(star, "gravityScale", 0f);
            Add<CircleCollider2D>(star, "radius", 0.4f);
            star.AddComponent<SpriteRenderer>();
            Add<StarBehaviour>(star, "startAwake", awake, "litSprite", lit, "dimSprite", dim, "litMaterial", litGlow, "dimMaterial", dimGlow,
                "tCenter", center, "thisLight", star.AddComponent<Light2D>(), "maxLightRadius", 2f, "lightFadeAngle", 40f);
        }
        foreach (var x in new[] { -7f, 7f })
        {
            var wall = Make("Wall", x, 0);
            Add<SpriteRenderer>(wall, "sprite", Asset<Sprite>("wall"));
            Add<BoxCollider2D>(wall, "size", new Vector2(1, 20));
            wall.AddComponent<BoundBehaviour>();
        }
        var floor = Make("KillFloor", 0, -6);
        Add<BoxCollider2D>(floor, "size", new Vector2(14, 1), "isTrigger", true);
        floor.AddComponent<KillFloorScript>();

        var manager = Add<GameplayManager>(Make("GameplayManager"), "launcher", controls, "moon", Add<MoonBehaviour>(moon, "phaseSprites", phases),
            "victoryText", victory, "pauseCanvas", pauseCanvas, "musicSlider", musicSlider, "sfxSlider", sfxSlider);
        // Wired once the manager exists. The music slider goes through the manager, and the sfx
        // slider goes to the level's only SFXManager, which Sounds builds here.
        musicSlider.onValueChanged = manager.RelaySetMusicVolume;
        sfxSlider.onValueChanged = Sounds().SetSFXVolume;
    }
}
