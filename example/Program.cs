// The host program: the Unity player's part. It loads the scene (Scene.cs), runs the frame loop
// on the engine stand-in and takes a player's input from standard input, a line each:
//   SCRIPT.METHOD [OBJECT]  a handler that a button calls, with the button object (by name)
//   type OBJECT TEXT        the rest of the line typed into that UIInput
//   tap X Y                 a touch at that screen point
//   escape                  the back key
//   wait SECONDS            game time passes
//   quit                    the player leaves
// After each line it prints what the player sees. Only what a player can do is taken: the
// handlers that the scene's buttons hold, on shown objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Player
{
    // The handlers that the scene's buttons hold; what only the store, an ad or the game calls is not here.
    private static readonly HashSet<string> buttonHandlers = new HashSet<string>
    {
        "titleMgr.ClickButtons", "titleMgr.GoToRight", "titleMgr.GoToLeft", "titleMgr.ShowStat", "titleMgr.CloseStat",
        "titleMgr.ShowOption", "titleMgr.CloseOption", "titleMgr.SoundClick", "titleMgr.ShowExit", "titleMgr.CloseExitPop",
        "titleMgr.QuitGame", "titleMgr.SelectWeapon", "titleMgr.PurchaseItem", "titleMgr.ShowAds", "titleMgr.AdsConfirmBtn",
        "titleMgr.InappConfirmBtn", "titleMgr.GoToLackOfMoney", "titleMgr.GoToInapp", "titleMgr.CloseLackOfPop",
        "titleMgr.OpenHomePop", "titleMgr.CloseHomePop", "titleMgr.GoToTitleFromGoHomeBtn", "titleMgr.OpenCouponBox",
        "titleMgr.CouponSubmit", "titleMgr.CloseCouponBox", "titleMgr.CloseGetProBox", "titleMgr.GoToGoogle",
        "titleMgr.GoToTitle", "gameMgr.ClickButtons",
    };

    /// <summary>Loads the scene and runs its first frame.</summary>
    public static void Start()
    {
        Scene.Load();
        Host.Frame();
    }

    /// <summary>Carries out one input line; false once the player has quit.</summary>
    public static bool Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) { return true; }
        switch (words[0])
        {
            case "quit":
                return false;
            case "tap":
                Host.Touch(Number(words[1]), Number(words[2]));
                Host.Frame();
                break;
            case "escape":
                Host.PressKey(KeyCode.Escape);
                Host.Frame();
                break;
            case "wait":
                Host.Run(Number(words[1]));
                break;
            case "type":
                // The rest of the line after the object's name, as the keyboard gives it.
                string typed = line.TrimStart().Substring(4).TrimStart();
                typed = typed.Length > words[1].Length ? typed.Substring(words[1].Length + 1) : "";
                Shown(words[1]).GetComponent<UIInput>().value = typed;
                break;
            default:
                Call(words[0], words.Length > 1 ? words[1] : null);
                Host.Frame();
                break;
        }
        return !Application.quitRequested;
    }

    private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    // Calls SCRIPT.METHOD on the scene's script of that class, as a button's onClick does: with
    // the shown object given, or none.
    private static void Call(string handler, string objectName)
    {
        if (!buttonHandlers.Contains(handler)) { throw new ArgumentException("no button calls " + handler); }
        GameObject go = objectName == null ? null : Shown(objectName);
        string[] parts = handler.Split('.');
        foreach (MonoBehaviour script in All<MonoBehaviour>())
        {
            if (script.GetType().Name != parts[0]) { continue; }
            MethodInfo method = script.GetType().GetMethod(parts[1]);
            method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { go });
            return;
        }
        throw new ArgumentException("no script " + parts[0]);
    }

    // A player reaches only a shown object: a hidden button can't be clicked.
    private static GameObject Shown(string name)
    {
        GameObject go = Find(name);
        if (!go.activeInHierarchy) { throw new ArgumentException(name + " is not shown"); }
        return go;
    }

    /// <summary>The scene's object of that name, active or not.</summary>
    public static GameObject Find(string name)
    {
        foreach (Transform t in All<Transform>()) { if (t.name == name) { return t.gameObject; } }
        throw new ArgumentException("no object " + name);
    }

    private static IEnumerable<T> All<T>()
    {
        foreach (GameObject root in Host.Roots)
        {
            foreach (T item in root.GetComponentsInChildren<T>(true)) { yield return item; }
        }
    }

    /// <summary>What the player sees: the active labels, the targets, the top panel and the status.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UILabel label in All<UILabel>())
        {
            if (label.gameObject.activeInHierarchy && label.text.Trim().Length > 0) { sb.AppendLine("  " + label.name + ": " + label.text); }
        }
        foreach (BoxCollider box in All<BoxCollider>())
        {
            if (!box.gameObject.activeInHierarchy || box.tag == "bg") { continue; }
            Vector3 p = box.transform.position;
            string who = box.tag == "enemy_head" ? box.transform.parent.name : box.name;
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} {1} at {2:0.##} {3:0.##}", box.tag, who, p.x, p.y));
        }
        sb.AppendLine("  top: " + Data.Instance.curPop.name + "   status: " + titleMgr.Instance.status);
        return sb.ToString();
    }

    public static void Main()
    {
        Start();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            bool playing;
            try { playing = Do(line); }
            catch (Exception e)
            {
                Console.WriteLine("  ? " + (e.InnerException ?? e).Message);
                continue;
            }
            Console.Write(Screen());
            if (!playing) { break; }
        }
    }
}
