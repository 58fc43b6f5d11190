// The game's four scenes as the engine would load them, built as plain objects holding the game's
// scripts, with the values a scene gives their fields. There is no art: images are blank, and a
// part's blueprint sprite is an empty sprite named after the part.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder below runs inside Engine.Load while Engine.building is set, so AddComponent does
/// not wake a script at once; Awake runs for every active object after the whole builder returns,
/// which is why fields assigned after AddComponent are already in place when a script wakes.
/// </summary>
static class Scenes {
    // In build order: Title is 0.
    public static void Register() {
        // AddScene appends, so a scene's build index is the order of these four calls, and
        // LoadLevel("Game") finds index 2.
        Engine.AddScene("Title", Title);
        Engine.AddScene("Instructions", Instructions);
        Engine.AddScene("Game", Game);
        Engine.AddScene("End", End);
    }

    /// <summary>
    /// With worldPositionStays false the parent is set first and x, y and angle are then written as
    /// local values, so a child at (40, 0) under an unturned parent at (-250, -200) sits at world
    /// (-210, -200); angle is in degrees about z.
    /// </summary>
    static GameObject Go(string name, float x = 0, float y = 0, Transform parent = null, float angle = 0) {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.transform.localEulerAngles = new Vector3(0, 0, angle);
        return go;
    }

    /// <summary>
    /// A label is always a root object; the script that shows text reaches this Text only through
    /// its own text field.
    /// </summary>
    static Text Label(string name, float x, float y, string text = "") {
        var label = Go(name, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every scene builds these same objects first, so each one has its own Sfx, MusicButton and
    /// ExitScreen, and each of the six sound children carries its own AudioSource under the name of
    /// its sound.
    /// </summary>
    static void Common() {
        var sfx = Go("Sfx");
        foreach (var sound in new[] { "door", "click_end", "in", "out", "drop", "clang" })
            Go(sound, 0, 0, sfx.transform).AddComponent<AudioSource>();
        sfx.AddComponent<SfxController>();
        var music = Go("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<KeepForever>();
        Go("MusicButton", 370, 270).AddComponent<MusicButtonGUI>();
        Go("ExitScreen").AddComponent<ExitScreen>();
    }

    static void Title() {
        Common();
        Go("Logo", 0, 180).AddComponent<LogoAnim>();
        Go("Title", 0, 100).AddComponent<TitleAnim>();
        Go("Dude", -250, -150).AddComponent<DudeAnim>();
        Label("Tagline", 0, -60, "Join the parts into a weapon").gameObject.AddComponent<AppearingTexts>();
        Go("Play", 0, -200).AddComponent<GoToGame>();
    }

    static void Instructions() {
        Common();
        Go("Card", 0, 60).AddComponent<BlueprintInstruction>();
        Go("Play", 0, -200).AddComponent<GoToGameFromInstructions>();
    }

    static void Game() {
        Common();
        Go("Difficulty").AddComponent<DifficultyController>();
        Go("Items").AddComponent<ItemsController>();
        var blueprints = Go("Blueprints").AddComponent<BlueprintsController>();
        blueprints.blueprintsPivot = Go("BlueprintsPivot", 150, 250).transform;
        // Rect(100, -200, 100, 200) spans x from 100 to 200 and y from -200 to 0.
        blueprints.blueprintSpawnRect = new Rect(100, -200, 100, 200);
        // The template is made inactive before its Blueprint is added, so it never wakes and
        // serves only as the one entry of blueprintPrefabs; Instantiate copies that inactive
        // state, and remaps Item1 and Item2 to the clone's own images.
        var template = Go("Blueprint", 0, 0, blueprints.transform);
        template.SetActive(false);
        var blueprint = template.AddComponent<Blueprint>();
        blueprint.imageItem1 = Go("Item1", -30, 0, template.transform).AddComponent<Image>();
        blueprint.imageItem2 = Go("Item2", 30, 0, template.transform).AddComponent<Image>();
        blueprints.blueprintPrefabs = new[] { template };
        var controls = Go("Controls");
        controls.AddComponent<ScoreChecker>();
        controls.AddComponent<FastGame>();
        controls.AddComponent<ResetGame>();
        var level = Label("Level", -330, 280);
        level.gameObject.AddComponent<LevelText>().text = level;
        var money = Label("Money", -330, 255);
        money.gameObject.AddComponent<ScoreText>().text = money;
        var time = Label("Time", -330, 230);
        time.gameObject.AddComponent<TimeCounter>().text = time;
        var weaponName = Label("WeaponName", -200, 200);
        weaponName.gameObject.AddComponent<BuiltText>().text = weaponName;
        weaponName.gameObject.AddComponent<FinalNameAnim>();
        Go("HandleImage", -100, 60).AddComponent<Image>();
        var built = Go("BuiltObject", -100, 60);
        built.AddComponent<EndWeapon>();
        // Disabled, so the Live check in Engine.Frame holds back its Start, and with it the punch,
        // until something sets enabled.
        built.AddComponent<ScalePop>().enabled = false;
        // The Score label is made as a root of its own, not under Finish; only this field links
        // the two.
        Go("Finish", 330, -260).AddComponent<EndConstructionGUI>().scoreText = Label("Score", 0, 150);
        var statics = Go("Statics", 250, -60);
        var grid = statics.AddComponent<WeaponGrid>();
        // Statics and WeaponGrid share one object, and Statics is handed that same grid.
        statics.AddComponent<Statics>().weaponGrid = grid;
        // GridPivot is a child at the Statics origin, so it sits at world (250, -60).
        grid.pivotPrefabGo = Go("GridPivot", 0, 0, statics.transform);
        grid.nHorizontal = 4;
        grid.nVertical = 2;

        // PickingPool sits at the origin, so StartPivot's local (-250, -200) is also its world
        // position, and each part below starts at world (0, 0).
        var pool = Go("PickingPool");
        var pivot = Go("StartPivot", -250, -200, pool.transform);
        Part(pool, "Hilt", 1, sound: "clang", sparks: true);
        Part(pool, "Rocket", 1, shoots: true);
        Part(pool, "Blade", 2);
        Part(pool, "Spike", 3, extraFemale: true);
        Part(pool, "Scope", 4, extraMale: true);
        Part(pool, "Chain", 5);
        Part(pool, "Hammer", 6);
        Part(pool, "Gem", 6);
        // Added once all eight parts exist under the pool; startPivot and span are set after
        // AddComponent but still before it wakes, since waking waits for the builder's end.
        var picking = pool.AddComponent<PickingPool>();
        picking.startPivot = pivot.transform;
        picking.span = new Vector3(90, 0);
    }

    // A part 80 wide: a male connector on its right edge and a female one on its left, each
    // pointing outwards, and maybe one more on top or below.
    static void Part(GameObject pool, string name, int minLevel, bool shoots = false, string sound = "", bool sparks = false, bool extraMale = false, bool extraFemale = false) {
        // Each part is a child of the pool with an Image, both mouse scripts and exactly one Item.
        var go = Go(name, 0, 0, pool.transform);
        go.AddComponent<Image>();
        go.AddComponent<DragWithMouse>();
        go.AddComponent<RotateWithMouse>();
        // Only Rocket passes shoots and gets a ShootingItem; every other part gets a plain Item.
        var item = shoots ? go.AddComponent<ShootingItem>() : go.AddComponent<Item>();
        item.itemName = name;
        item.minLevel = minLevel;
        item.specialSound = sound;
        item.blueprintSprite = new Sprite { name = name };
        // The male at (40, 0) turned 0 points along +x, and the female at (-40, 0) turned 180
        // points along -x.
        Plug<ConnectorMale>(go, 40, 0, 0);
        Plug<ConnectorFemale>(go, -40, 0, 180);
        // The extra male at (0, -30) turned 270 points down and is given to Scope; the extra
        // female at (0, 30) turned 90 points up and is given to Spike.
        if (extraMale) Plug<ConnectorMale>(go, 0, -30, 270);
        if (extraFemale) Plug<ConnectorFemale>(go, 0, 30, 90);
        // Only Hilt passes sparks, so only Hilt gets an endGameObject: a Sparks child at the
        // part's centre.
        if (sparks) item.endGameObject = Go("Sparks", 0, 0, go.transform);
    }

    static void Plug<T>(GameObject part, float x, float y, float angle) where T : Connector, new() {
        // The child is named male or female after T, and the connector's image field points to the
        // Image on that same child.
        var go = Go(typeof(T) == typeof(ConnectorMale) ? "male" : "female", x, y, part.transform, angle);
        go.AddComponent<T>().image = go.AddComponent<Image>();
    }

    static void End() {
        Common();
        var pivot = Go("WeaponPivot", 0, 50);
        // GetHereLastBuilt is handed its own object's transform as weaponPivot.
        pivot.AddComponent<GetHereLastBuilt>().weaponPivot = pivot.transform;
        // Both particle systems start with isPlaying false, so they show as playing only once
        // something calls Play.
        Go("Confetti", -200, 100).AddComponent<ParticleSystem>();
        Go("Stars", 200, 100).AddComponent<ParticleSystem>();
        var money = Label("Money", 0, -200);
        money.gameObject.AddComponent<ScoreText>().text = money;
    }
}
