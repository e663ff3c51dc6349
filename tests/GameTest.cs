/*
 * Gives every test a fresh game run. The constructor points PlayerPrefs at a new temp file, sets
 * the Android switches and language through environment variables, captures console output in a
 * buffer, installs a new activity and boots the host. Tests then drive the game with host command
 * lines through Do, jump to scenes with StartAt and look up objects by name. Dispose puts the
 * console back. PaidActivity replaces the activity where a purchase has to be paid.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host with its own PlayerPrefs file, switches and output.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the real console after the constructor redirects it.
    /// </summary>
    readonly TextWriter stdout = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest(string switches = "")
    {
        // A GUID-named path gives each test instance a save file of its own, so stars and
        // purchases start empty.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("ANDROID_SWITCHES", switches);
        Environment.SetEnvironmentVariable("LANG", "zh_CN.UTF-8");
        // Tests assert on this buffer, matching logged lines such as "[android] Purchase 7" or
        // "[scene] MapScene".
        Console.SetOut(output);
        Debug.output = TextWriter.Null;
        UnityPlayerActivity.current = new UnityPlayerActivity();
        Host.Boot();
    }

    public void Dispose() => Console.SetOut(stdout);

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    /// <summary>Lets the splash set the game up, then goes straight to the scene.</summary>
    protected static void StartAt(string scene)
    {
        Do("wait 0.1");
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Answers the parent's question, rightly or not.</summary>
    protected static void Answer(bool right)
    {
        // Adds every number in the question, so "3 + 4" gives 7, which is then looked up among the
        // three answer texts.
        var sum = Regex.Matches(Find<UnityEngine.UI.Text>("question").text, @"\d+").Sum(m => int.Parse(m.Value));
        var texts = new[] { "answer1", "answer2", "answer3" }.Select(a => Find<UnityEngine.UI.Text>(a).text).ToList();
        int rightIdx = texts.IndexOf(sum.ToString());
        // A wrong answer takes the next index and wraps 2 to 0, which is a different button from
        // the right one.
        Do("send ParentConfirmCanvas answerClick " + (right ? rightIdx : (rightIdx + 1) % 3), "wait 0.5");
    }

    protected static bool Owns(int product) => IAPHelper.Helper.HasPurchasedProduct(product.ToString());
    protected static float Scale(string name) => Find(name).transform.localScale.x;
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}

/// <summary>A test's own Android activity whose billing pays for what is bought.</summary>
public class PaidActivity : UnityPlayerActivity
{
    public float paid;

    public override T Call<T>(string methodName, params object[] args)
    {
        // Reports the amount that the last Purchase recorded, and 0 before any purchase.
        if (methodName == "getPayAmount") return (T)(object)paid;
        if (methodName != "Purchase") return base.Call<T>(methodName, args);
        // Every Purchase records NoAdsAmount as paid and answers at once with the success callback
        // for the requested product.
        paid = NoAdsAmount;
        UnitySendMessage("IAPHelper", "BuyProductCallback", (string)args[0]);
        return default;
    }
}
