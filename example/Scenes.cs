// The host's builders of the scenes' objects, as the scene files would hold them, and their helpers.
using System;
using System.Collections.Generic;
using DragonBones;
using TransitionEffect;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    static void AddScenes()
    {
        Engine.AddScene("SplashScene", SplashScene);
        Engine.AddScene("OpenScene", OpenScene);
        Engine.AddScene("ThemeScene", ThemeScene);
        Engine.AddScene("SettingScene", SettingScene);
        Engine.AddScene("MapScene", MapScene);
        Engine.AddScene("GameScene", GameScene);
        Engine.AddScene("DiyScene", DiyScene);
        AddMapPrefabs();
        AddGamePrefabs();
    }

    /// <summary>A new object under parent at local x, y, with the given components.</summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    static T New<T>(string name, GameObject parent = null, params Type[] components) where T : Component =>
        Obj(name, parent, 0, 0, components).AddComponent<T>();

    /// <summary>The rate popup of a canvas: the panel, its background and the sale badge on it.</summary>
    static (GameObject, GameObject, GameObject) RatePanel(GameObject canvas)
    {
        var panel = Obj("rattingPanel", canvas);
        var bg = Obj("rattingBg", panel);
        return (panel, bg, Obj("rattingSale", bg));
    }

    /// <summary>A shop canvas's dimming mask and its three panels.</summary>
    static (GameObject, GameObject, GameObject, GameObject) ShopPanels(GameObject canvas) =>
        (Obj("popMask", canvas, 0, 0, typeof(Image)), Obj("panel1", canvas), Obj("panel2", canvas), Obj("panel3", canvas));

    /// <summary>An object showing a blank sprite of w x h pixels.</summary>
    static GameObject Picture(string name, GameObject parent = null, float x = 0, float y = 0, int w = 100, int h = 100)
    {
        var g = Obj(name, parent, x, y);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite(name, w, h);
        return g;
    }

    static GameObject Armature(string name, GameObject parent, string armatureName, params (string animation, float length)[] lengths)
    {
        var g = Obj(name, parent);
        var a = g.AddComponent<UnityArmatureComponent>().armature = new DragonBones.Armature { name = armatureName };
        foreach (var (animation, length) in lengths) a.lengths[animation] = length;
        return g;
    }

    /// <summary>What every scene has: the scene loader on "UI" with its loading overlay, and the camera.</summary>
    static void Common()
    {
        var ui = Obj("UI");
        var hub = Obj("LoadingHub", ui, 0, 0, typeof(Image));
        hub.SetActive(false);
        ui.AddComponent<SceneTransition>().loadingHub = hub;
        Obj("Main Camera", null, 0, 0, typeof(Camera), typeof(CameraSetting)).transform.localPosition = new Vector3(0, 0, -10);
    }

    static void SplashScene()
    {
        Obj("IAPHelper", null, 0, 0, typeof(IAPHelper));
        Common();
        var splash = Obj("SplashControl").AddComponent<SplashControl>();
        splash.blackMask = Picture("blackMask", null, 0, 0, 2224, 1668);
        splash.blackMask.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0);
        splash.logoLido = Picture("logoLido", null, 0, 0, 600, 300);
        splash.logoLorrofen = Picture("logoLorrofen", null, 0, 0, 600, 300);
    }

    static void OpenScene()
    {
        Common();
        var control = Obj("OpenSceneControl", null, 0, 0, typeof(AudioSource)).AddComponent<OpenSceneControl>();
        control.logoCN = Armature("logoCN", null, "logo", ("wait_01", 1.2f));
        control.logoEN = Armature("logoEN", null, "logo", ("wait_01", 1.2f));
        foreach (var logo in new[] { control.logoCN, control.logoEN })
            logo.GetComponent<UnityArmatureComponent>().armature.frameEvents["wait_01"] = 0.6f;
        control.playIcon = Armature("play", null, "play");
        control.UFO = Armature("UFO", null, "ufo");
        control.command = Armature("command", null, "command");
    }
}
