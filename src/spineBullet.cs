/*
 * spineObj subclass for a bullet skeleton. Awake caches the Spine components, Start subscribes the
 * listeners, and each animation start resets the skeleton to its setup pose. The end handler
 * checks the AnimationState's string form against two state names, and loop and custom events are
 * ignored.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineBullet : spineObj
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
        // Runs in Awake so script_SA exists before Start subscribes to its state.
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
        // Resets bones and slots, so pose and attachments left by the previous track do not carry
        // into the new one.
        script_SA.skeleton.SetToSetupPose();
    }

    public override void aniEndListener(AnimationState aniState, int nTrackIndex)
    {
        // aniState here is the Spine AnimationState from the event, not the enum field; its string
        // form is what gets compared.
        if (aniState.ToString() == "load_0")
        {

        }
        else if (aniState.ToString() == "shot_0")
        {

        }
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
