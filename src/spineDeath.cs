/*
 * spineObj subclass that resets to the setup pose on every animation start and writes each custom
 * Spine event to the Unity console. End and loop callbacks do nothing.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineDeath : spineObj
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
        // Caches the components here so that Start's subscription can use script_SA.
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
        // Prevents pose and attachments from the previous animation carrying over.
        script_SA.skeleton.SetToSetupPose();
    }

    public override void aniEndListener(AnimationState aniState, int nTrackIndex)
    {

    }

    public override void aniLoopListener(AnimationState aniState, int nTrackIndex, int nLoopCount)
    {

    }

    public override void aniEventListener(AnimationState aniState, int nTrackIndex, Event e)
    {
        // Logs one line for every event keyed in the playing animation, using the event's string
        // form.
        Debug.Log("Event :::"+ e.ToString());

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
