/*
 * Checks one mLib feature per test: byte buffers, text parsing, the shared JSON data and timer,
 * object lookup, layers, Resources loading, the Android navigation bar, object pools, audio and
 * the scene controller. The constructor clears the host scene before each test, so singletons and
 * scene objects start empty. The assembly attribute runs tests one at a time because the scene,
 * the Resources registry, Host.frameTime and Application.platform are shared statics. Tests that
 * change a host setting restore it in a finally block.
 */
using System;
using mLib;
using mLib.mAudio;
using mLib.mObj;
using mLib.mScene;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// mLib: byte buffers, text to number, shared JSON data and timer, object lookup, layers and
// sorting, loading from Resources, the Android navigation bar, object pools, the audio
// controller and the scene controller singleton, with the rules each rests on.
public class mLibTests
{
    public mLibTests() { Host.Clear(); }   // a fresh scene, so the singletons are made anew

    [Fact]
    public void ByteBuffers_LittleEndian_NegativeAndStringRoundTrips()
    {
        // The layout is three little-endian int32 values and then the string's bytes. setString
        // writes only the bytes, while getString reads a 4-byte length first. That is why the
        // length is written by hand before the string.
        byte[] buf = new byte[32];
        int pos = 0;
        buf.setInt32Len(0x01020304, ref pos);
        // 0x01020304 is stored lowest byte first, as 4, 3, 2, 1.
        Assert.Equal(new byte[] { 4, 3, 2, 1 }, buf[0..4]);
        buf.setInt32Len(-123456, ref pos);
        string s = "héllo";                       // 6 UTF-8 bytes, 5 characters
        buf.setInt32Len(System.Text.Encoding.UTF8.GetByteCount(s), ref pos);
        buf.setString(s, ref pos);
        // The end position is 4 + 4 + 4 + 6 = 18. Reading back must stop at exactly this position.
        int end = pos;

        pos = 0;
        Assert.Equal(0x01020304, buf.getInt32Len(ref pos));
        Assert.Equal(-123456, buf.getInt32Len(ref pos));
        Assert.Equal(s, buf.getString(ref pos));
        Assert.Equal(end, pos);
    }

    [Fact]
    public void TextToNumber_ParsesOrTakesDefaultForNull()
    {
        Assert.Equal(42, "42".getInt(7));
        // A null string gives the default value instead of throwing.
        Assert.Equal(7, ((string)null).getInt(7));
        // The 64-bit parse takes values beyond the int range.
        Assert.Equal(5000000000L, "5000000000".getInt64());
        Assert.Equal(-1L, ((string)null).getInt64(-1));
    }

    [Fact]
    public void SetJsonData_ReplacesTheSharedData()
    {
        Lib.setJsonData("{\"gold\":500,\"name\":\"gun\"}");
        Assert.Equal(500, (int)Lib.jsonData["gold"]);
        Assert.Equal("gun", (string)Lib.jsonData["name"]);
        // A second call replaces the shared data instead of merging into it, so only one key is
        // left.
        Lib.setJsonData("{\"best\":3}");
        Assert.Equal(3, (int)Lib.jsonData["best"]);
        Assert.Equal(1, Lib.jsonData.Count);
    }

    [Fact]
    public void SharedTimer_FiresWhenTimeIsReachedThenStartsFromZero()
    {
        // The frame time is saved and restored in finally because it is shared host state.
        float frameTime = Host.frameTime;
        try
        {
            Host.frameTime = 0.25f;               // exact in binary: no rounding in the sums
            Lib.bPassTime(0f);                    // empties what earlier callers left in the timer
            bool[] fired = new bool[6];
            // At 0.25 s per frame against 0.75 s, the timer reaches 0.25, 0.5, 0.75 and fires on
            // the third frame. It then starts again from zero and fires on the sixth.
            for (int i = 0; i < fired.Length; i++) { Host.Frame(); fired[i] = Lib.bPassTime(0.75f); }
            Assert.Equal(new[] { false, false, true, false, false, true }, fired);
        }
        finally { Host.frameTime = frameTime; }
    }

    [Fact]
    public void ObjectLookup_FindsRootAndChildrenInactiveToo()
    {
        GameObject root = new GameObject("Root");
        GameObject a = new GameObject("A");
        a.transform.parent = root.transform;
        GameObject b = new GameObject("B");
        b.transform.parent = a.transform;
        // A is inactive, yet the lookups still reach A and its child B.
        a.SetActive(false);

        Assert.Same(root, Lib.getRootObj("Root"));
        Assert.Same(b, Lib.getChildObj("Root", "B"));
        Assert.Same(a, Lib.getChildObj(root, "A"));
        // A name with no match gives null.
        Assert.Null(Lib.getChildObj(root, "C"));
    }

    [Fact]
    public void LayersAndSorting_FollowTheParentThroughTheSubtree()
    {
        GameObject parent = new GameObject("P");
        parent.AddComponent<Renderer>();
        // The layer name "UI" maps to index 5, and the same name is used for the renderer's
        // sorting layer.
        Lib.setLayer(parent, "UI");
        Assert.Equal(5, parent.layer);
        Assert.Equal("UI", parent.GetComponent<Renderer>().sortingLayerName);

        GameObject child = new GameObject("C");
        GameObject grand = new GameObject("G");
        Renderer grandRen = grand.AddComponent<Renderer>();
        grand.transform.parent = child.transform;
        // setParent also copies the parent's layer to the whole subtree, and its sorting layer to
        // the renderers in it.
        Lib.setParent(child, parent);
        Assert.Same(parent.transform, child.transform.parent);
        Assert.Equal(5, child.layer);
        Assert.Equal(5, grand.layer);
        Assert.Equal("UI", grandRen.sortingLayerName);

        Lib.setSortingOrder(grand, 3);
        Assert.Equal(3, Lib.getSortingOrder(grand));
    }

    [Fact]
    public void LoadFromResources_FourPrefabFormsAndASound()
    {
        GameObject prefab = new GameObject("Bullet");
        new GameObject("Tip").transform.parent = prefab.transform;
        Resources.Register("prefab/bullet", Host.MakeAsset(prefab));
        AudioClip clip = new AudioClip("shot", 1f);
        Resources.Register("sound/shot", clip);
        Vector3 at = new Vector3(1f, 2f, 3f);

        // Loading returns a new instance named with "(Clone)" that keeps the prefab's children.
        GameObject one = Lib.loadPrefabToGameObj("prefab/bullet");
        Assert.NotSame(prefab, one);
        Assert.Same(one, GameObject.Find("Bullet(Clone)"));
        Assert.NotNull(Lib.getChildObj(one, "Tip"));
        // The overloads take a name, a position and rotation, or both.
        Assert.Equal("b2", Lib.loadPrefabToGameObj("prefab/bullet", "b2").name);
        Assert.Equal(at, Lib.loadPrefabToGameObj("prefab/bullet", at, Quaternion.identity).transform.position);
        GameObject four = Lib.loadPrefabToGameObj("prefab/bullet", "b4", at, Quaternion.identity);
        Assert.Equal("b4", four.name);
        Assert.Equal(at, four.transform.position);

        Assert.Same(clip, Lib.loadSndToAudioClip("sound/shot"));
        // A path that was never registered gives null.
        Assert.Null(Lib.loadSndToAudioClip("sound/none"));
    }

    [Fact]
    public void DisableNavUI_OnlyOnAndroid_SetsTheDecorViewFlags()
    {
        RuntimePlatform platform = Application.platform;
        try
        {
            Lib.viewInstance = null;
            // On any other platform the call does nothing, so no view is kept.
            Application.platform = RuntimePlatform.LinuxPlayer;
            Lib.DisableNavUI();
            Assert.Null(Lib.viewInstance);

            // On Android the call runs on the UI thread and sets the flags on the view with a
            // single argument.
            Application.platform = RuntimePlatform.Android;
            Lib.DisableNavUI();
            Assert.Contains(Lib.activityInstance.calls, c => c.Key == "runOnUiThread");
            Assert.Contains(Lib.viewInstance.calls,
                c => c.Key == "setSystemUiVisibility" && c.Value.Length == 1 && (int)c.Value[0] == 5894);
        }
        finally { Application.platform = platform; }
    }

    [Fact]
    public void ObjectPools_PerKind_LastInFirstOut_NullWhenEmpty_OneSetupPerKind()
    {
        mObjBaseCtrl ctrl = mObjBaseCtrl.Instance;
        // The default setup gives at least one object of the kind's own type.
        ctrl.newmObjList(OBJKIND.EFF);
        Assert.IsType<mLib.mEff.Eff>(ctrl.getmObj(OBJKIND.EFF));

        // A pool of 2 hands out two different objects and then gives null once it is empty.
        ctrl.newmObjList(OBJKIND.CHA, 2);
        mObjBase a = ctrl.getmObj(OBJKIND.CHA);
        mObjBase b = ctrl.getmObj(OBJKIND.CHA);
        Assert.IsType<mLib.mCha.Cha>(a);
        Assert.NotSame(a, b);
        Assert.Null(ctrl.getmObj(OBJKIND.CHA));

        // Returned objects come back last in, first out.
        ctrl.setmObj(OBJKIND.CHA, a);
        ctrl.setmObj(OBJKIND.CHA, b);
        Assert.Same(b, ctrl.getmObj(OBJKIND.CHA));
        Assert.Same(a, ctrl.getmObj(OBJKIND.CHA));

        // Setting up the same kind a second time throws.
        Assert.Throws<ArgumentException>(() => ctrl.newmObjList(OBJKIND.CHA));
    }

    [Fact]
    public void AudioCtrl_PlaysPausesResumesStops_AndIgnoresUnloadedNames()
    {
        Resources.Register("sound/bgm/title", new AudioClip("title", 60f));
        Resources.Register("sound/eff/ctrl/shot", new AudioClip("shot", 1f));   // indexed sources load from the control folder
        audioCtrl audio = audioCtrl.Instance;
        // A load returns true when the clip is found under the folder for its kind.
        Assert.True(audio.loadBgm("title"));
        Assert.True(audio.loadEffSnd("shot", 3));
        // Index 3 is the effect source the shot clip was loaded into.
        AudioSource bgm = audio.BGMPLAYER, eff = audio.CTRLEFFSNDPLAYER[3];

        audio.playBgm("title", 0.5f, true);
        Assert.True(bgm.isPlaying);
        Assert.Equal("title", bgm.clip.name);
        Assert.Equal(0.5f, bgm.volume);
        audio.pauseBgm();
        Assert.False(bgm.isPlaying);
        audio.resumeBgm();
        Assert.True(bgm.isPlaying);
        audio.setBGMVolume(0.2f);
        Assert.Equal(0.2f, bgm.volume);
        audio.stopBgm();
        Assert.False(bgm.isPlaying);

        audio.playEffSnd("shot", 0.7f, false);
        Assert.True(eff.isPlaying);
        Assert.Equal(0.7f, eff.volume);
        audio.pauseEffSnd("shot");
        Assert.False(eff.isPlaying);
        audio.resumeEffSnd("shot");
        Assert.True(eff.isPlaying);
        audio.setEffSndVolume("shot", 0.1f);
        Assert.Equal(0.1f, eff.volume);
        audio.stopEffSnd("shot");
        Assert.False(eff.isPlaying);

        // Unknown names are ignored: the music keeps its clip and volume and goes on playing.
        audio.playBgm("title", 0.5f, true);
        audio.playBgm("nope", 0.9f, false);
        audio.playEffSnd("nope", 1f, false);
        audio.setEffSndVolume("nope", 0f);
        audio.stopEffSnd("nope");
        Assert.True(bgm.isPlaying);
        Assert.Equal("title", bgm.clip.name);
        Assert.Equal(0.5f, bgm.volume);
    }

    [Fact]
    public void SceneCtrl_Instance_ReusesTheSceneObjectOrMakesOne()
    {
        // An object already placed under this name is reused on every read of Instance.
        sceneCtrl placed = new GameObject("_Scene Ctrl").AddComponent<sceneCtrl>();
        Assert.Same(placed, sceneCtrl.Instance);
        Assert.Same(placed, sceneCtrl.Instance);

        // Once the scene is cleared, Instance makes a new object under the same name.
        Host.Clear();
        sceneCtrl made = sceneCtrl.Instance;
        Assert.NotNull(made);
        Assert.NotSame(placed, made);
        Assert.Same(made, GameObject.Find("_Scene Ctrl").GetComponent<sceneCtrl>());
    }
}
