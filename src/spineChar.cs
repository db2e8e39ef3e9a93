/*
 * spineObj subclass that caches its Spine components in Awake and subscribes in Start. It resets
 * to the setup pose whenever an animation starts and fetches its component references again
 * whenever one ends. Loop and custom events are ignored.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineChar : spineObj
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
        // Awake runs before Start, so script_SA is set before setEventListener uses it.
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
        // Clears the pose and attachments left by the previous track.
        script_SA.skeleton.SetToSetupPose();
    }

    public override void aniEndListener(AnimationState aniState, int nTrackIndex)
    {
        // Refreshes only script_SA and script_SR; the listeners stay on the state they were added
        // to.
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
