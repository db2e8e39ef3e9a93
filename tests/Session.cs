using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts the host's scene afresh, as a new start of the program: saved data in a temporary
/// folder (kept or wiped), an ad ready, the store answering unpaid, a fixed random seed.
/// </summary>
static class Session
{
    static readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);

    public static void Start(bool keepSavedData = false)
    {
        Host.Clear();
        if (!keepSavedData && Directory.Exists(prefsFolder)) { Directory.Delete(prefsFolder, true); }
        PlayerPrefs.folder = prefsFolder;
        Advertisement.ready = true;
        Advertisement.nextResult = ShowResult.Finished;
        GoogleIAB.paidForTest = false;
        Random.InitState(1);
        Player.Start();
    }

    /// <summary>Plays input lines as the host takes them from the player.</summary>
    public static void Do(params string[] lines)
    {
        foreach (string line in lines) { Player.Do(line); }
    }

    public static bool On(string name) { return Player.Find(name).activeInHierarchy; }
    public static string Label(string name) { return Player.Find(name).GetComponent<UILabel>().text; }
}
