/*
 * spineObj subclass that resets to the setup pose at each animation start and fetches its
 * components again at each end. When a keyed event whose string form is "shot" fires, it calls
 * StartMainSS on SoundMgr.Instance. Loop callbacks are ignored.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineTitle : spineObj
{
    //#####################################################//
    //## private, public Define Val                      ##//
    //#####################################################//



    //#####################################################//
    //## global Val, UI GameObj                          ##//
    //#####################################################//



    #region unity event
    private void Awake()
    {
        // Caches components before Start adds the listeners.
        initSkeletonAni();
    }

    private void Start()
    {
        setEventListener();
    }
    #endregion unity event

    #region spineEventListener Method
    public override void aniStartListener(AnimationState aniState, int nTrackIndex)
    {
        // Starts every animation from the setup pose.
        script_SA.skeleton.SetToSetupPose();
    }

    public override void aniEndListener(AnimationState aniState, int nTrackIndex)
    {
        // Refreshes script_SA and script_SR without adding listeners again.
        initSkeletonAni();
    }

    public override void aniLoopListener(AnimationState aniState, int nTrackIndex, int nLoopCount)
    {

    }

    public override void aniEventListener(AnimationState aniState, int nTrackIndex, Event e)
    {
        // Matches the event's string form; every other event is ignored, and a "shot" key placed
        // in several animations triggers the sound each time.
        if (e.ToString() == "shot")
        {
            SoundMgr.Instance.StartMainSS();
        }
    }
    #endregion spineEventListener Method

    #region private Method
    #endregion private Method

    #region public Method
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
    #endregion public Method

    #region UI Event

    #endregion UI Event
}
