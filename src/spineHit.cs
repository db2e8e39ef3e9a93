/*
 * spineObj subclass that resets to the setup pose when an animation starts and hides its own
 * GameObject as soon as any animation ends, so each activation shows one animation.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineHit : spineObj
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
        // Runs before Start so script_SA exists when listeners are added.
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
        script_SA.skeleton.SetToSetupPose();
    }

    public override void aniEndListener(AnimationState aniState, int nTrackIndex)
    {
        // Runs on every End callback, whatever the track or animation.
        gameObject.SetActive(false);
        // Fetches script_SA and script_SR again after hiding; GetComponent still works on an
        // inactive object.
        initSkeletonAni();
    }

    public override void aniLoopListener(AnimationState aniState, int nTrackIndex, int nLoopCount)
    {

    }

    public override void aniEventListener(AnimationState aniState, int nTrackIndex, Event e)
    {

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
