// The host: what the Unity player does for the game's scripts. It registers each scene and prefab as
// code that builds the objects the scripts expect, loads SplashScene, runs frames and takes the
// player's commands (see README.md) from standard input.
using System;
using System.Globalization;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Boots, passes each line of standard input to Do until input ends, then saves PlayerPrefs
    /// once.
    /// </summary>
    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null) Do(line);
        PlayerPrefs.Save();
    }

    public static void Boot()
    {
        // The engine is reset before the scenes and prefabs are registered, and SplashScene is
        // loaded last.
        Engine.Reset();
        AddScenes();
        Engine.LoadScene("SplashScene");
    }

    /// <summary>Runs one of the player's commands.</summary>
    public static void Do(string line)
    {
        // Text after # is dropped and empty words are removed, so "tap  Go 1 2 # x" gives tap, Go,
        // 1 and 2.
        var w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // wait needs a second word and reads it as an invariant-culture float.
        if (w[0] == "wait") { Engine.Run(Number(w[1])); return; }
        // The second word is a slash path. With no second word, path holds a single null entry.
        var path = w.Length > 1 ? w[1].Split('/') : new string[1];
        var g = Engine.Walk(w[0] != "show").FirstOrDefault(o => o.name == path[0]);
        // Each further segment steps down one child by name, and a missing child makes g null. For
        // example, UI/LoadingHub finds LoadingHub under the first root named UI.
        foreach (var child in path.Skip(1)) g = g?.transform.Find(child)?.gameObject;
        if (g == null) { Console.WriteLine("no object " + (w.Length > 1 ? w[1] : "named")); return; }
        if (w[0] == "show") { Show(g); return; }
        if (g.name == "IAPHelper") { Console.WriteLine("IAPHelper takes messages from the Android side only"); return; }
        // Every command except show is refused while GameObject.Find returns a LoadingHub.
        if (GameObject.Find("LoadingHub")) { Console.WriteLine("the loading overlay blocks the touch"); return; }
        var triggers = g.GetComponents<EventTrigger>();
        // At(i) reads words i and i+1 as a position: "tap Go 100 200" gives (100, 200).
        PointerEventData At(int i) => new PointerEventData { position = new Vector2(Number(w[i]), Number(w[i + 1])) };
        switch (w[0])
        {
            case "send":
                // A fourth word is converted by Arg; otherwise the message is sent with no
                // argument.
                if (w.Length > 3) g.SendMessage(w[2], Arg(w[3])); else g.SendMessage(w[2]);
                break;
            case "tap":
                // A tap is a pointer-down then a pointer-up at one point, sent to each
                // EventTrigger inside Engine.Guard.
                foreach (var t in triggers) Engine.Guard(() => { t.OnPointerDown(At(2)); t.OnPointerUp(At(2)); });
                break;
            case "drag":
                foreach (var t in triggers) Engine.Guard(() => { t.OnPointerDown(At(2)); t.OnBeginDrag(At(2)); });
                // The drag moves in ten steps from words 2 and 3 toward words 4 and 5, with a
                // touch and a frame after each step; i = 5 reaches the midpoint.
                for (int i = 1; i <= 10; i++)
                {
                    var p = new PointerEventData { position = Vector3.Lerp(At(2).position, At(4).position, i / 10f) };
                    foreach (var t in triggers) Engine.Guard(() => t.OnDrag(p));
                    Engine.Touch();
                    Engine.Frame();
                }
                foreach (var t in triggers) Engine.Guard(() => { t.OnEndDrag(At(4)); t.OnPointerUp(At(4)); });
                break;
            // An unknown command returns before the closing touch and frame run.
            default: Console.WriteLine("unknown command " + w[0]); return;
        }
        Engine.Touch();
        Engine.Frame();
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static object Arg(string s) =>
        int.TryParse(s, out var i) ? i : s.Contains('.') && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f
        : bool.TryParse(s, out var b) ? b : s.StartsWith("@") ? GameObject.Find(s.Substring(1)) : (object)s;

    static void Show(GameObject g)
    {
        var t = g.transform;
        var s = $"{g.name}: active={g.activeInHierarchy} position={(Vector2)t.position} scale={(Vector2)t.localScale}";
        var sr = g.GetComponent<SpriteRenderer>();
        var image = g.GetComponent<Image>();
        if (sr != null) s += $" sprite={sr.sprite?.name} colour={sr.color}";
        if (image != null) s += $" sprite={image.sprite?.name} colour={image.color}";
        if (g.GetComponent<Text>() is Text text) s += $" text=\"{text.text}\"";
        if (g.GetComponent<UnityArmatureComponent>() is UnityArmatureComponent a)
        {
            s += $" animation={a.animation.lastAnimationName}{(a.animation.isPlaying ? " (playing)" : "")}";
            // Lists the name of each slot's shown display, such as c_2 when displayIndex is 1.
            if (a.armature.slots.Count > 0) s += " parts=" + string.Join(",", a.armature.slots.Select(p => p.skinSlotData.displays[p.displayIndex].name));
        }
        Console.WriteLine(s);
    }
}
