// The host's builder of the game screen and its prefabs: roads, organs, switches, portals,
// roadblocks, vehicles, the treasure chest and the decorations.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Root of every game-scene prefab key registered below; for example, prefabs + "TreasureChest"
    /// gives Scenes/GameScene/Prefabs/TreasureChest.
    /// </summary>
    const string prefabs = "Scenes/GameScene/Prefabs/";

    /// <summary>
    /// Registers one builder lambda per prefab path, and no object is made until a builder is
    /// called. The ranges are themes 1 to 6, organs and switches 1 to 4, and portal pairs 1 to 8.
    /// </summary>
    static void AddGamePrefabs()
    {
        for (int t = 1; t <= 6; t++)
        {
            // Copies the loop counter so each lambda captures its own theme. A for variable is
            // shared across iterations, so a lambda capturing t would see 7 once the loop has
            // ended.
            int theme = t;
            // Every theme's roads use the sprite names road1 to road3, and only the path differs:
            // t = 2 with road2 gives the key Roads/r2/road2, showing a 150 x 150 sprite named
            // road2.
            foreach (var road in new[] { "road1", "road2", "road3" })
                Resources.AddPrefab($"{prefabs}Roads/r{t}/{road}", () => Picture(road, null, 0, 0, 150, 150));
            // The vehicle prefab of theme t, built by Transportation.
            Resources.AddPrefab(prefabs + "Transportations/transportation_" + t, () => Transportation(theme));
            // For t = 3 this registers Decorates/d3/d3_tree and Decorates/d3/d3_house, whose
            // sprites carry the same d3_ names.
            foreach (var name in new[] { "tree", "house" })
                Resources.AddPrefab($"{prefabs}Decorates/d{t}/d{t}_{name}", () => Picture($"d{theme}_{name}", null, 0, 0, 150, 150));
        }
        // The wave is registered for theme 6 only; Wave is passed as a method group.
        Resources.AddPrefab(prefabs + "Decorates/d6/d6_wave", Wave);
        for (int i = 1; i <= 4; i++)
        {
            // String copy of i for the closures, for the same reason as theme above.
            string n = i.ToString();
            Resources.AddPrefab(prefabs + "Organs/organ_" + n, () =>
            {
                // An organ is an OrganBehaviour with sound and a collider. Its organDB is a child
                // named door that holds an armature named organ.
                var organ = New<OrganBehaviour>("organ_" + n, null, typeof(AudioSource), typeof(Collider2D));
                organ.organDB = Armature("door", organ.gameObject, "organ");
                return organ.gameObject;
            });
            Resources.AddPrefab(prefabs + "Organs/switch_" + n, () =>
            {
                var button = Obj("switch_" + n, null, 0, 0, typeof(AudioSource), typeof(Collider2D));
                // The pressed picture starts at scale zero, so it is not visible until something
                // scales it up.
                Picture("pressed", button).transform.localScale = Vector3.zero;
                return button;
            });
        }
        for (int i = 1; i <= 8; i++)
        {
            string n = i.ToString();
            // An entry portal is only a named object with sound and a collider; its paired exit
            // below is the one that carries a behaviour.
            Resources.AddPrefab(prefabs + "Organs/portal_in_" + n, () => Obj("portal_in_" + n, null, 0, 0, typeof(AudioSource), typeof(Collider2D)));
            Resources.AddPrefab(prefabs + "Organs/portal_out_" + n, () =>
            {
                var portal = New<PortalOutBehaviour>("portal_out_" + n, null, typeof(AudioSource));
                // Two 150 x 50 door pictures, half a unit above and half a unit below the exit's
                // centre, handed to the script as roadblock1 and roadblock2.
                portal.roadblock1 = Picture("door_up", portal.gameObject, 0, 0.5f, 150, 50);
                portal.roadblock2 = Picture("door_down", portal.gameObject, 0, -0.5f, 150, 50);
                // The collider sits on a child rather than on the portal root, which holds only
                // AudioSource and PortalOutBehaviour.
                Obj("portal_out_collider", portal.gameObject, 0, 0, typeof(Collider2D));
                return portal.gameObject;
            });
        }
        Resources.AddPrefab(prefabs + "Organs/roadblock", () => Obj("roadblock", null, 0, 0, typeof(Collider2D)));
        // The chest is a plain object with one child, Chest, holding an armature named chest.
        Resources.AddPrefab(prefabs + "TreasureChest", () =>
        {
            var chest = Obj("TreasureChest");
            Armature("Chest", chest, "chest");
            return chest;
        });
        // The two background decorations mirror each other at (-5, 5) and (5, 5), each 400 x 200.
        Resources.AddPrefab(prefabs + "BgDecorates/bg_decorate_1", () => Picture("bg_decorate_1", null, -5, 5, 400, 200));
        Resources.AddPrefab(prefabs + "BgDecorates/bg_decorate_2", () => Picture("bg_decorate_2", null, 5, 5, 400, 200));
        // star_a goes to x = -8 and star_b to x = 8, both at y = 7.
        foreach (var star in new[] { "star_a", "star_b" })
            Resources.AddPrefab(prefabs + "BgDecorates/Stars/" + star, () => Picture(star, null, star == "star_a" ? -8 : 8, 7, 50, 50));
    }

    /// <summary>The vehicle armature of a theme: a slot a part, each showing one of three displays.</summary>
    static GameObject Vehicle(int theme, GameObject parent)
    {
        // curSceneType is set to theme while the vehicle is built, so the current-theme query
        // GetCurTransportCategories answers for this theme. The old value is put back before
        // returning, so building a prefab leaves the manager's theme as it was.
        var game = ProgramGameManager.GetInstance();
        int current = game.curSceneType;
        game.curSceneType = theme;
        var vehicle = Armature("vehicle_" + theme, parent, "transportation_" + theme);
        var armature = vehicle.GetComponent<UnityArmatureComponent>().armature;
        // Each category c becomes a slot whose displays are c_1, c_2 and c_3. Show reads
        // displays[displayIndex].name from these slots to list the parts.
        foreach (var slot in game.GetCurTransportCategories())
        {
            var s = new Slot { name = slot };
            for (int i = 1; i <= 3; i++) s.skinSlotData.displays.Add(new DisplayData { name = slot + "_" + i });
            armature.slots.Add(s);
        }
        game.curSceneType = current;
        return vehicle;
    }

    /// <summary>
    /// The vehicle prefab: a TransportControl with sound, its vehicle armature as transportDB, a
    /// driver armature as mouseDB, a trigger child and a shadow child.
    /// </summary>
    static GameObject Transportation(int theme)
    {
        var transport = New<TransportControl>("transportation_" + theme, null, typeof(AudioSource));
        transport.transportDB = Vehicle(theme, transport.gameObject);
        // The vehicle armature gets an AudioSource of its own, separate from the one on the root.
        transport.transportDB.AddComponent<AudioSource>();
        transport.mouseDB = Armature("driver", transport.gameObject, "mouse");
        // The trigger child carries a TransportTrigger next to a collider sized 0.5 x 0.5 units.
        Obj("trigger", transport.gameObject, 0, 0, typeof(TransportTrigger), typeof(Collider2D)).GetComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        // The shadow's Tracer is aimed at the vehicle armature, not at the root.
        Obj("shadow", transport.gameObject).AddComponent<Tracer>().target = transport.transportDB;
        return transport.gameObject;
    }

    /// <summary>The sea decoration: two rows of waves, each of two pictures, and a floating item.</summary>
    static GameObject Wave()
    {
        var wave = New<WaveControl>("d6_wave");
        foreach (var row in new[] { "frontWave", "behindWave" })
        {
            var g = Obj(row, wave.gameObject);
            Picture(row + "_1", g, 0, 0, 1112, 100);
            // The second picture of a row sits 11.02 units to the right of the first.
            Picture(row + "_2", g, 11.02f, 0, 1112, 100);
            // The row object, not either picture, is what goes into frontWave or behindWave.
            if (row == "frontWave") wave.frontWave = g; else wave.behindWave = g;
        }
        wave.floatItem = Picture("floatItem", wave.gameObject, 3, 0.5f, 100, 100);
        return wave.gameObject;
    }

    /// <summary>
    /// Builds the game screen: the map control and its background layers, the hidden tip, guide and
    /// win board, and the command bar.
    /// </summary>
    static void GameScene()
    {
        Common();
        var control = New<MapGameControl>("GameControl", null, typeof(AudioSource));
        // bg carries the sprite and the sound, and it parents Roads and Decorates, so moving or
        // scaling bg takes the map's roads and decorations with it.
        control.bg = Obj("bg", null, 0, 0, typeof(SpriteRenderer), typeof(AudioSource));
        control.roadsParent = Obj("Roads", control.bg);
        control.decoratesParent = Obj("Decorates", control.bg);
        // tipImage and guidePanel both start at scale zero and stay hidden until scaled up.
        control.tipImage = Obj("tipImage", null, 0, 0, typeof(SpriteRenderer));
        control.tipImage.transform.localScale = Vector3.zero;
        control.guidePanel = Obj("guidePanel", null, 0, 0, typeof(Image));
        control.guidePanel.transform.localScale = Vector3.zero;
        var guide = Obj("guideRoad");
        guide.transform.localScale = Vector3.zero;
        Armature("arrow", guide, "guide");

        var gameUI = New<CommandBar>("GameUI");
        // The command bar and the map control share one tipImage object.
        gameUI.tipImage = control.tipImage;
        // BarBg at y = -7 is the child that CommandBar.Start finds by name and fills with Bar
        // slots.
        Obj("BarBg", gameUI.gameObject, 0, -7);
        var touch = Obj("TouchControl");

        // The win board starts at scale zero and is given references to the command bar and to the
        // empty TouchControl object.
        var win = New<WinBehaviour>("WinBoard", null, typeof(SpriteRenderer), typeof(AudioSource));
        win.transform.localScale = Vector3.zero;
        win.GameUI = gameUI.gameObject;
        win.touchControl = touch;
        // A picture whose colour has alpha 0, so it stays invisible until faded in.
        GameObject Faded(string name, GameObject parent, float x, float y)
        {
            var g = Picture(name, parent, x, y);
            g.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            return g;
        }
        var stars = new GameObject[3];
        // Stars sit at x = -2, 0 and 2, y = 2 (for example, i = 2 gives star3 at (2, 2)). Each has
        // its own sound, a faded bottom, and a star picture at scale zero.
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Faded("star" + (i + 1), win.gameObject, -2 + 2 * i, 2);
            stars[i].AddComponent<AudioSource>();
            Faded("bottom", stars[i], 0, 0);
            Picture("star", stars[i]).transform.localScale = Vector3.zero;
        }
        (win.star1, win.star2, win.star3) = (stars[0], stars[1], stars[2]);
        win.light1 = Faded("light1", win.gameObject, 0, 2);
        win.light2 = Faded("light2", win.gameObject, 0, 2);
        // retreBtn holds the object named retryBtn. The three buttons sit at x = -3, 0 and 3, y =
        // -5.
        win.retreBtn = Faded("retryBtn", win.gameObject, -3, -5);
        win.homeBtn = Faded("homeBtn", win.gameObject, 0, -5);
        win.nextBtn = Faded("nextBtn", win.gameObject, 3, -5);
    }

    /// <summary>The garage: its controller and the current theme's vehicle.</summary>
    static void DiyScene()
    {
        Common();
        var diy = New<DiyControl>("DiyControl");
        // The garage builds the vehicle for whatever theme the manager holds when the scene loads,
        // whereas each vehicle prefab has its theme fixed.
        diy.transportDB = Vehicle(ProgramGameManager.GetInstance().curSceneType, diy.gameObject);
    }
}
