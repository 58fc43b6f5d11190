/*
 * Drives the game through text commands passed to Example.Do (click, wait, drag, rotate, key,
 * import) and checks the returned output for lines such as "sound drop", then inspects scene
 * objects found by name. Example.Begin puts each test at the title screen, PlayTo and Settled walk
 * from there into the Game scene at a chosen level, and Join works out the turn and drop point
 * that make two parts connect. Static game state such as ScoreChecker.CURRENT_SCORE and
 * DifficultyController.CURRENT_DIFFICULTY is shared by all tests, so each test sets what it relies
 * on before acting.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    static string Do(string line) => Example.Do(line);

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static Item[] Built() => GameObject.Find("BuiltObject").GetComponentsInChildren<Item>();

    static Item[] Pool() => GameObject.Find("PickingPool").GetComponentsInChildren<Item>();

    /// <summary>
    /// A part counts as unplaced only while its Image colour equals Color.grey exactly.
    /// </summary>
    static bool Grey(Item i) => i.GetComponent<Image>().color.Equals(Color.grey);

    // From the title into the Game scene at this level, one frame after it loads.
    static void PlayTo(int level) {
        Example.Begin();
        Do("click Play");
        // Clicking Play on the title loads Instructions between 0.4 and 0.6 seconds later, so this
        // wait lands on that scene.
        Do("wait 0.6");
        // The difficulty is zero-based, so level 3 stores 2. It is set only after the first click,
        // because clicking Play on the title resets it to 0.
        DifficultyController.CURRENT_DIFFICULTY = level - 1;
        Do("click Play");
        Do("wait 0.07");
    }

    // As PlayTo, once the parts have flown in: the starting part and the first part in the pool.
    static (Item start, Item part) Settled(int level) {
        PlayTo(level);
        // By two seconds the parts have settled: the starting part at y 60 and the pool parts at y
        // -200.
        Do("wait 2");
        return (Built()[0], Pool()[0]);
    }

    /// <summary>
    /// Degrees counterclockwise from +x: (0, 1) gives 90 and (-1, 0) gives 180.
    /// </summary>
    static float Angle(Vector3 v) => MathF.Atan2(v.y, v.x) * 180 / MathF.PI;

    // Turns the part so that a free connector of it faces a free opposite one of the target, then
    // drags it there; returns the screen after the drop.
    static string Join(Item part, Item target) {
        // Takes the first unconnected pair of different Type, searching the part's male connectors
        // before its female ones and the target's in the same order; First throws if no such pair
        // exists.
        var (mine, theirs) = (from a in part.maleConnectors.Concat<Connector>(part.femaleConnectors)
                              from b in target.maleConnectors.Concat<Connector>(target.femaleConnectors)
                              where a.Type != b.Type && !a.connected && !b.connected
                              select (a, b)).First();
        // The rotate command turns by the given amount, so this is the turn that points mine
        // opposite to theirs. For example, with theirs pointing up (90) and mine pointing right
        // (0), the turn is -90 - 0 = -90. Invariant formatting keeps '.' as the decimal mark in
        // any culture.
        Do(FormattableString.Invariant($"rotate {part.name} {Angle(-theirs.Direction) - Angle(mine.Direction)}"));
        // The connector's offset is read after the rotate, so it reflects the new heading;
        // dropping the part here puts mine exactly on theirs.
        var to = theirs.transform.position - (mine.transform.position - part.transform.position);
        return Do(FormattableString.Invariant($"drag {part.name} {to.x} {to.y}"));
    }

    static T Plug<T>(float x, float angle) where T : Connector, new() {
        var go = new GameObject("plug");
        // The object stays inactive while its components are added, so its start-up code, which
        // runs on activation, already sees image set.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        c.image = go.AddComponent<Image>();
        go.SetActive(true);
        go.transform.localPosition = new Vector3(x, 0);
        go.transform.localEulerAngles = new Vector3(0, 0, angle);
        return c;
    }

    [Fact]
    public void ConnectJoinsFacingOppositeConnectorsWithinTolerance() {
        Example.Begin();
        var male = Plug<ConnectorMale>(0, 0);
        // Facing (0 against 180) but one unit past the distance tolerance, so no join.
        Assert.False(Connector.Connect(male, Plug<ConnectorFemale>(Connector.DISTANCE_TOLERANCE + 1, 180)));
        // Close, but turned only 90 degrees apart, so no join.
        Assert.False(Connector.Connect(male, Plug<ConnectorFemale>(10, 90)));
        // Inside the distance tolerance and 150 degrees apart, 30 short of facing exactly, which
        // still joins.
        var female = Plug<ConnectorFemale>(Connector.DISTANCE_TOLERANCE - 1, 150);
        Assert.True(Connector.Connect(male, female));
        Assert.True(male.connected && female.connected);
        // A male that is already connected refuses a second join, even at zero distance and
        // exactly facing.
        Assert.False(Connector.Connect(male, Plug<ConnectorFemale>(0, 180)));
    }

    [Fact]
    public void TitleAnimatesAndPlayLoadsInstructionsOnce() {
        Assert.Contains("sound door", Example.Begin());
        Transform logo = GameObject.Find("Logo").transform, title = GameObject.Find("Title").transform;
        Transform dude = GameObject.Find("Dude").transform, tagline = GameObject.Find("Tagline").transform;
        Do("wait 0.1");
        var before = (logo.localEulerAngles.z, title.localEulerAngles.z, dude.localPosition.y);
        Assert.True(tagline.position.y > -60);
        Do("wait 1.2");
        Assert.NotEqual(before.Item1, logo.localEulerAngles.z);
        Assert.NotEqual(before.Item2, title.localEulerAngles.z);
        Assert.NotEqual(before.Item3, dude.localPosition.y);
        // The last argument is decimal precision: the tagline has come to rest at -60.
        Assert.Equal(-60, tagline.position.y, 2);
        Assert.Equal(600, GameObject.Find("ExitScreen").transform.position.y, 2);

        ScoreChecker.CURRENT_SCORE = 50;
        DifficultyController.CURRENT_DIFFICULTY = 3;
        // The first click resets score and difficulty to 0 and plays the door sound; the second is
        // ignored, so the scene loads only once.
        Assert.Contains("sound door", Do("click Play"));
        Assert.Equal((0, 0), (ScoreChecker.CURRENT_SCORE, DifficultyController.CURRENT_DIFFICULTY));
        Assert.DoesNotContain("sound door", Do("click Play"));
        Do("wait 0.4");
        Assert.Equal("Title", Application.loadedLevelName);
        Do("wait 0.2");
        Assert.Equal("Instructions", Application.loadedLevelName);
    }

    [Fact]
    public void MusicOutlivesLoadsAndItsButtonMutesIt() {
        Example.Begin();
        Do("wait 0.1");
        var music = GameObject.Find("Music");
        Do("click Play");
        Do("wait 0.7");
        Assert.Equal("Instructions", Application.loadedLevelName);
        Assert.True(music);
        // Exactly one KeepForever exists after the load, and it is the music object from the
        // title, which therefore survived and was not duplicated.
        Assert.Same(music, Assert.Single(UnityEngine.Object.FindObjectsOfType<KeepForever>()).gameObject);
        // The first click reports the music as muted, and the second click unmutes the
        // AudioSource.
        Assert.Contains("Music 0 0 0 muted", Do("click MusicButton"));
        Do("click MusicButton");
        Assert.False(music.GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void InstructionCardFliesInAndPlayLoadsGame() {
        Example.Begin();
        Do("click Play");
        Do("wait 0.6");
        var card = GameObject.Find("Card").transform;
        Assert.True(card.position.y > 100);
        Do("wait 0.5");
        Assert.Equal(60, card.position.y, 2);
        Do("click Play");
        Do("wait 0.04");
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void EachLevelShowsItsPartsAndBlueprints() {
        for (int level = 1; level <= 6; level++) {
            PlayTo(level);
            var start = Assert.Single(Built());
            var pool = Pool();
            var shown = pool.Append(start).ToArray();
            // Level n shows n + 1 parts: the starting one plus n in the pool.
            Assert.Equal(level + 1, shown.Length);
            Assert.All(shown, i => Assert.True(i.minLevel <= level));
            // A part shows from the level its minLevel names: levels 1 and 2 have just enough.
            if (level <= 2) Assert.Contains(shown, i => i.minLevel == level);
            Assert.True(start.transform.position.y > 400);
            Assert.All(pool, i => Assert.True(i.transform.position.y < -250));
            Do("wait 2");
            Assert.False(Grey(start));
            Assert.Equal(start.transform, GameObject.Find("HandleImage").transform.parent);
            Assert.Equal(60, start.transform.position.y, 2);
            // Pool parts sit on one row at y -200, spaced 90 apart from x -250 (-250, -160, -70,
            // ...).
            Assert.All(pool, i => Assert.True(Grey(i) && i.transform.position.y == -200 && (i.transform.position.x + 250) % 90 == 0));
            var blueprints = GameObject.Find("BlueprintsPivot").GetComponentsInChildren<Blueprint>();
            // Integer division: levels 1 and 2 get one blueprint, 3 and 4 get two, and 5 and 6 get
            // three.
            Assert.Equal((level + 1) / 2, blueprints.Length);
            // Each blueprint pairs two shown parts, joined through a male connector of item1 and a
            // female connector of item2.
            Assert.All(blueprints, b => Assert.True(shown.Contains(b.item1) && shown.Contains(b.item2) && b.item1.maleConnectors.Contains(b.match.c1) && b.item2.femaleConnectors.Contains(b.match.c2)));
        }
        // Fewer parts fit the level than it allows: those that fit are chosen.
        PlayTo(2);
        var parts = Pool().Append(Built()[0]).ToList();
        // Raising one part's minLevel to 3 leaves two of the three that fit level 2, and only
        // those two are chosen.
        parts[0].minLevel = 3;
        Assert.Equal(2, BlueprintsController.instance.ChooseItems(parts).Count);
    }

    [Fact]
    public void DroppingAPartOnAFacingConnectorJoinsIt() {
        var (start, part) = Settled(1);
        // A drop far off the board still plays the drop sound, and the part ends at (300, -250).
        Assert.Contains("sound drop", Do($"drag {part.name} 1000 -1000"));
        Assert.Equal((300f, -250f), (part.transform.position.x, part.transform.position.y));
        var fixedAt = (start.transform.position, start.transform.localEulerAngles);
        // The starting part is fixed, so it can be neither dragged nor turned.
        Do($"drag {start.name} 0 0");
        Do($"rotate {start.name} 90");
        Assert.Equal(fixedAt, (start.transform.position, start.transform.localEulerAngles));

        // An empty specialSound falls back to the "in" sound.
        Assert.Contains("sound " + (part.specialSound == "" ? "in" : part.specialSound), Join(part, start));
        Assert.False(Grey(part));
        Assert.Equal("BuiltObject", part.transform.parent.name);
        var match = Assert.Single(ItemsController.instance.currentMatches);
        Assert.Equal((part, start), (match.i1, match.i2));
        // After the join the two connectors coincide to within 0.01.
        Assert.True((match.c1.transform.position - match.c2.transform.position).magnitude < .01f);
    }

    [Fact]
    public void RotatingAPartTurnsItAndTestsItsJoins() {
        var (_, part) = Settled(1);
        float before = part.transform.localEulerAngles.z;
        Assert.Contains("sound drop", Do($"rotate {part.name} 90"));
        // localEulerAngles.z stays within 0 to 360, hence the wrap.
        Assert.Equal((before + 90) % 360, part.transform.localEulerAngles.z, 2);
    }

    [Fact]
    public void PickingUpABuiltPartDetachesWhatHangsFromIt() {
        var (start, part) = Settled(2);
        var next = Pool()[1];
        Join(part, start);
        Join(next, part);
        Assert.Equal(3, ItemsController.instance.placedItems.Count);
        // Taking the middle part away also frees the part hanging from it, leaving only the start
        // placed.
        Assert.Contains("sound out", Do($"drag {part.name} 200 -120"));
        Assert.Equal(new[] { start }, ItemsController.instance.placedItems);
        Assert.Empty(ItemsController.instance.currentMatches);
        Assert.All(new[] { part, next }, i => Assert.True(Grey(i) && i.transform.parent.name == "PickingPool"));
    }

    [Fact]
    public void TheWeaponIsNamedAfterItsParts() {
        var (start, part) = Settled(1);
        Assert.Equal(start.itemName, Text("WeaponName"));
        Join(part, start);
        // The name changes once the second part joins, and which name it becomes depends on
        // whether the start is the Hilt.
        Assert.Equal(start.itemName == "Hilt" ? "Hiocket" : "Rochilt", Text("WeaponName"));
    }

    [Fact]
    public void TheHudShowsLevelMoneyAndTime() {
        PlayTo(3);
        ScoreChecker.CURRENT_SCORE = 120;
        Do("wait 1");
        // The time shows one decimal after a one-second wait.
        Assert.Equal(("Level: 3", "Money: 120", "Time: 1.0"), (Text("Level"), Text("Money"), Text("Time")));
    }

    [Fact]
    public void FinishScoresOnceAndMovesToTheNextLevel() {
        var (start, part) = Settled(1);
        Join(part, start);
        // The ShootingItem is the rocket; the other part is taken as the hilt.
        var (hilt, rocket) = start is ShootingItem ? (part, start) : (start, part);
        var throwTo = rocket.transform.position + rocket.transform.right * 400;
        // 20 plus 30, minus the elapsed seconds truncated: 2.7 seconds gives 50 - 2 = 48.
        int expected = 2 * 10 + 30 - (int)UnityEngine.Object.FindObjectOfType<TimeCounter>().elapsedTime;
        ScoreChecker.CURRENT_SCORE = 5;
        Assert.Contains("sound click_end", Do("click Finish"));
        Assert.Equal("SCORE: " + expected, Text("Score"));
        // The round's score is added to the 5 already held.
        Assert.Equal(5 + expected, ScoreChecker.CURRENT_SCORE);
        // A second Finish is ignored and plays no sound.
        Assert.DoesNotContain("sound click_end", Do("click Finish"));
        Assert.True(GameObject.Find("BuiltObject").GetComponent<ScalePop>().enabled);
        Assert.Null(GameObject.Find("HandleImage"));
        Assert.Equal(TextAnchor.MiddleCenter, GameObject.Find("WeaponName").GetComponent<Text>().alignment);
        Do("wait 1");
        // The weapon's pop, a frame behind the throw, still scales it a little at the end.
        Assert.True((rocket.transform.position - throwTo).magnitude < 10);
        Assert.True(hilt.endGameObject.activeSelf);
        Assert.Equal(0, GameObject.Find("WeaponName").transform.position.x, 2);
        Assert.Contains("sound door", Do("wait 1.1"));
        Assert.Equal(0, DifficultyController.CURRENT_DIFFICULTY);
        Do("wait 0.8");
        Assert.Equal(("Game", "Level: 2"), (Application.loadedLevelName, Text("Level")));
    }

    [Fact]
    public void ABlueprintMatchesAJoinOfItsTwoPartsInEitherOrder() {
        PlayTo(2);
        var (a, b, c) = (Pool()[0], Pool()[1], Built()[0]);
        var blueprint = new GameObject("blueprint").AddComponent<Blueprint>();
        blueprint.match = new Match { i1 = a, i2 = b };
        Assert.True(blueprint.CheckMatchingItems(new Match { i1 = b, i2 = a }));
        Assert.True(blueprint.CheckMatchingItems(new Match { i1 = a, i2 = b }));
        Assert.False(blueprint.CheckMatchingItems(new Match { i1 = a, i2 = c }));
    }

    [Fact]
    public void KeysScoreSetTheSpeedAndReload() {
        PlayTo(1);
        Do("wait 1");
        ScoreChecker.CURRENT_SCORE = 0;
        Do("key space");
        // Space adds points on top of the score; starting from 0 it leaves 9.
        Assert.Equal(10 - 1, ScoreChecker.CURRENT_SCORE);
        Do("key 2");
        // Keys 2, 3 and 1 set the time scale to 4, 16 and 1.
        Assert.Equal(4, Time.timeScale);
        Do("key 3");
        Assert.Equal(16, Time.timeScale);
        Do("key 1");
        Assert.Equal(1, Time.timeScale);
        var items = ItemsController.instance;
        Do("key r");
        // R reloads the Game scene, which creates a new ItemsController and puts the difficulty
        // back to 0.
        Assert.NotSame(items, ItemsController.instance);
        Assert.Equal(("Game", 0), (Application.loadedLevelName, DifficultyController.CURRENT_DIFFICULTY));
    }

    [Fact]
    public void TheLastLevelEndsWithTheWeaponOnShow() {
        Settled(6);
        var weapon = GameObject.Find("BuiltObject");
        Do("click Finish");
        Do("wait 3");
        Assert.Equal("End", Application.loadedLevelName);
        Assert.Equal(GameObject.Find("WeaponPivot").transform, weapon.transform.parent);
        Assert.Equal((Vector3.zero, 0f), (weapon.transform.localPosition, weapon.transform.localEulerAngles.z));
        Assert.All(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => Assert.True(p.isPlaying));
        Assert.Equal("Money: " + ScoreChecker.CURRENT_SCORE, Text("Money"));
    }

    [Fact]
    public void SoundsPlayByNameAndUnknownOnesAreSilent() {
        Example.Begin();
        SfxController.instance.PlaySfx("drop");
        SfxController.instance.PlaySfx("nothing");
        // A "wait 0" returns the pending output, where only the known sound appears and the
        // unknown name plays nothing.
        Assert.Equal(new[] { "sound drop" }, Do("wait 0").Split('\n').Where(l => l.StartsWith("sound")));
    }

    [Fact]
    public void TheWeaponGridLaysOutPivotsAndDropsIntoACell() {
        PlayTo(1);
        var grid = Statics.instance.weaponGrid;
        var pivots = grid.GetComponentsInChildren<Transform>().Where(t => t.name == "GridPivot(Clone)");
        // Four columns 50 apart and two rows, centred on the grid.
        Assert.Equal(new[] { -75f, -25f, 25f, 75f }, pivots.Select(t => t.localPosition.x).Distinct());
        Assert.Equal(new[] { -25f, 25f }, pivots.Select(t => t.localPosition.y).Distinct().OrderBy(y => y));
        var probe = new GameObject("probe").transform;
        probe.position = grid.transform.position + new Vector3(30, 10);
        grid.Drop(probe);
        // The probe at offset (30, 10) snaps to the nearest pivot: x 30 is nearest 25, and y 10 is
        // nearer 25 than -25.
        Assert.Equal(grid.transform.position + new Vector3(25, 25), probe.position);
    }

    [Fact]
    public void ImportedTexturesBecomePointFilteredSprites() {
        // GetTempFileName creates a file, and appending ".png" makes a second path for the test to
        // write.
        var path = System.IO.Path.GetTempFileName() + ".png";
        System.IO.File.WriteAllBytes(path, new byte[] { 137, 80, 78, 71 });
        Assert.Contains("textureType Sprite, maxTextureSize 2048, textureFormat AutomaticTruecolor, filterMode Point, mipmapEnabled False", Do("import " + path));
        // The same name with ".txt" added is refused as not an image.
        Assert.Contains("not an image", Do("import " + path + ".txt"));
    }
}
