// The example plays the engine's part for the game's scripts, over the stand-in in stubs/: it loads
// the scenes of Scenes.cs, runs frames of 1/30 s, turns one command a line on standard input into
// clicks, drags, keys and imports, and prints what the engine would draw and play after each.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Example {
    const float FRAME = 1 / 30f;

    static Example() => Scenes.Register();

    public static void Main() {
        Console.Write(Begin());
        string line;
        while ((line = Console.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#")) Console.Write(Do(line));
        }
    }

    // Starts afresh from the first scene and returns the first screen.
    public static string Begin() {
        Engine.Reset();
        Application.LoadLevel(0);
        Engine.Frame(0);
        return Show("");
    }

    // Runs one command and returns the screen after it.
    public static string Do(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string said;
        try {
            said = Run(words);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
            said = "cannot read: " + line;
        }
        return Show(said);
    }

    static string Run(string[] w) {
        float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0]) {
            case "wait":
                for (int n = (int)MathF.Round(Number(1) / FRAME); n > 0; n--) Engine.Frame(FRAME);
                return "";
            case "key":
                Engine.Frame(FRAME, w[1]);
                return "";
            case "import":
                return Import(w[1]);
            case "click":
            case "drag":
            case "rotate":
                break;
            default:
                return "unknown command: " + w[0];
        }
        var go = GameObject.Find(w[1]);
        if (!go) return "no object named " + w[1];
        if (w[0] == "click") {
            var button = go.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(b => b.gameObject == go && b.GetType().GetMethod("Click") != null);
            if (!button) return "no button on " + w[1];
            Engine.Call(button, "Click");
        }
        else if (w[0] == "drag") {
            Vector3 from = go.transform.position, to = new Vector3(Number(2), Number(3));
            Pointer(go, PointerEventData.InputButton.Left, f => from + (to - from) * f);
        }
        else {
            var centre = go.transform.position;
            float degrees = Number(2) * MathF.PI / 180;
            Pointer(go, PointerEventData.InputButton.Right, f => centre + new Vector3(MathF.Cos(degrees * f), MathF.Sin(degrees * f)) * 100);
        }
        return "";
    }

    // A drag along the world points at(0) to at(1), in four steps, then the release.
    static void Pointer(GameObject go, PointerEventData.InputButton button, Func<float, Vector3> at) {
        var e = new PointerEventData { button = button };
        Send<IBeginDragHandler>(go, at(0), h => h.OnBeginDrag(e));
        for (int i = 1; i <= 4; i++) Send<IDragHandler>(go, at(i / 4f), h => h.OnDrag(e));
        Send<IEndDragHandler>(go, at(1), h => h.OnEndDrag(e));
    }

    // As the event system does: to the object's enabled handlers, with the mouse on the screen.
    static void Send<T>(GameObject go, Vector3 world, Action<T> send) {
        Input.mousePosition = world + new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        foreach (var h in go.GetComponentsInChildren<Behaviour>().Where(b => b.gameObject == go && b.enabled).OfType<T>()) {
            try { send(h); }
            catch (Exception ex) { Console.Error.WriteLine(ex); }
        }
    }

    static readonly string[] images = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".tiff", ".exr", ".hdr" };

    // The editor's import: a texture importer with the engine's defaults through every postprocessor.
    static string Import(string path) {
        if (!File.Exists(path) || !images.Contains(Path.GetExtension(path).ToLowerInvariant())) return "not an image: " + path;
        var importer = new TextureImporter();
        foreach (var type in typeof(ModifyImporterSettings).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(AssetPostprocessor)))) {
            var postprocessor = (AssetPostprocessor)Activator.CreateInstance(type);
            postprocessor.assetImporter = importer;
            Engine.Call(postprocessor, "OnPreprocessTexture");
        }
        return "imported " + path + ": " + importer;
    }

    static string Show(string said) {
        var s = new StringBuilder();
        if (said != "") s.AppendLine(said);
        s.AppendLine("== " + Application.loadedLevelName);
        foreach (var root in Engine.roots) Draw(s, root, 0);
        foreach (var sound in Engine.played) s.AppendLine("sound " + sound.name);
        Engine.played.Clear();
        return s.AppendLine().ToString();
    }

    static void Draw(StringBuilder s, Transform t, int depth) {
        var go = t.gameObject;
        if (!go.activeSelf) return;
        Vector3 p = t.position, r = t.right;
        int angle = ((int)MathF.Round(MathF.Atan2(r.y, r.x) * 180 / MathF.PI) + 360) % 360;
        s.Append(' ', depth * 2).Append($"{go.name} {(int)MathF.Round(p.x)} {(int)MathF.Round(p.y)} {angle}");
        var image = go.GetComponent<Image>();
        if (image && !image.color.Equals(Color.white)) s.Append(" grey");
        if (image && !image.enabled) s.Append(" hidden");
        if (image && image.sprite) s.Append(" sprite " + image.sprite.name);
        var text = go.GetComponent<Text>();
        if (text) s.Append($" \"{text.text}\"");
        if (go.GetComponent<AudioSource>()?.mute == true) s.Append(" muted");
        if (go.GetComponent<ParticleSystem>()?.isPlaying == true) s.Append(" playing");
        s.AppendLine();
        for (int i = 0; i < t.childCount; i++) Draw(s, t.GetChild(i), depth + 1);
    }
}
