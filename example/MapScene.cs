// The host's builder of the map screen and its prefabs: the DIY entries and the map decorations.
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Registers, for each theme 1 to 6, a DIY entry prefab and a decoration prefab.
    /// </summary>
    static void AddMapPrefabs()
    {
        for (int t = 1; t <= 6; t++)
        {
            // Per-iteration copy of t so each lambda keeps its own theme.
            int theme = t;
            Resources.AddPrefab("Scenes/MapScene/Prefabs/Diy_s" + t, () => New<DiyBtnBehaviour>("Diy_s" + theme).gameObject);
            Resources.AddPrefab($"Scenes/MapScene/Prefabs/s{t}/decorate_s{t}", () =>
            {
                var decorate = Obj("decorate_s" + theme);
                // Three clouds at (-6, 10), (0, 1) and (6, -8).
                for (int i = 0; i < 3; i++) Picture("cloud_" + i, decorate, -6 + 6 * i, 10 - 9 * i, 300, 200);
                return decorate;
            });
        }
    }

    /// <summary>The map (2224 x 3336 pixels, so taller than the screen) holds the thirty levels.</summary>
    static void MapScene()
    {
        Common();
        var control = Obj("MapControl");
        var bg = Obj("bg", null, 0, 0, typeof(SpriteRenderer), typeof(MapTouchEvents));
        // MapControl is handed bg, which also carries the touch handler and parents every level.
        control.AddComponent<MapControl>().bg = bg;
        for (int n = 1; n <= 30; n++)
        {
            // Levels climb one unit each, from y = -15 for level 1 to y = 14 for level 30. x is -3
            // or 3 by parity plus (n-1) % 5 - 2; for example, n = 8 gives 3 + 2 - 2 = 3 at y = -8.
            var level = Obj("Level_" + n, bg, (n % 2 == 0 ? 3 : -3) + (n - 1) % 5 - 2, -15 + (n - 1), typeof(SpriteRenderer), typeof(AudioSource));
            var behaviour = level.AddComponent<LevelBehaviour>();
            // A level's three stars sit at x = -0.6, 0 and 0.6, y = -0.9.
            GameObject Star(int i) => Obj("star" + i, level, -0.6f + 0.6f * (i - 1), -0.9f, typeof(SpriteRenderer));
            (behaviour.star1, behaviour.star2, behaviour.star3) = (Star(1), Star(2), Star(3));
            // Levels 11 to 20 get a lock picture, and levels 21 to 30 start at scale zero.
            if (n > 10 && n <= 20) Picture("lock", level, 0, 0, 80, 80);
            if (n > 20) level.transform.localScale = Vector3.zero;
        }

        var shop = New<ShopCanvasMap>("shopCanvas", null, typeof(AudioSource));
        (shop.popMask, shop.panel1, shop.panel2, shop.panel3) = ShopPanels(shop.gameObject);

        var rate = New<RateCanvas>("RateCanvas");
        (rate.rattingPanel, rate.rattingBg, rate.rattingSale) = RatePanel(rate.gameObject);
        rate.firstPanel = Obj("firstPanel", rate.gameObject);
        rate.firstBg = Obj("firstBg", rate.firstPanel);
        rate.btnShop = Obj("btnShop", rate.gameObject);
        rate.btnRate = Obj("btnRate", rate.gameObject);

        // The store and its background both start at scale zero. Each tile has a lock child and an
        // owned child, and owned is hidden at scale zero.
        var store = New<StoreBehaviour>("store", null, typeof(Image));
        store.transform.localScale = Vector3.zero;
        store.storeBg = Obj("storeBg", store.gameObject);
        store.storeBg.transform.localScale = Vector3.zero;
        foreach (var tile in new[] { "store_s2", "store_s3", "store_s4", "store_s5", "store_s6", "store_all" })
        {
            var g = Obj(tile, store.storeBg, 0, 0, typeof(Image));
            Obj("lock", g);
            Obj("owned", g).transform.localScale = Vector3.zero;
        }
        Obj("Close", store.storeBg);
    }
}
