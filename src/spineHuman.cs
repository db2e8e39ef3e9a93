/*
 * spineObj subclass whose only reaction is to reset the skeleton to its setup pose when an
 * animation starts. Its end, loop and event callbacks are empty, so callers drive playback through
 * setAniState and the other spineObj methods.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineHuman : spineObj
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
        // Caches the components in Awake because setEventListener in Start dereferences script_SA.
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
        // Starts each animation from the setup pose instead of the previous animation's last pose.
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
