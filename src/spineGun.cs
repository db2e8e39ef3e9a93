/*
 * spineObj subclass that resets to the setup pose on every animation start. When an animation ends
 * and the AnimationState's string form equals "atk_0", it deactivates its GameObject. Loop and
 * custom events are ignored.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

public class spineGun : spineObj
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
        // Awake caches the components before Start subscribes the listeners.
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

    /// <summary>
    /// aniState is the Spine AnimationState, not the enum field; its string form is matched, and
    /// the two checks run independently.
    /// </summary>
    public override void aniEndListener(AnimationState aniState, int nTrackIndex)
    {
        if (aniState.ToString() == "idle_0")
        {
        }

        if (aniState.ToString() == "atk_0")
        {
            // Deactivating the GameObject stops its SkeletonAnimation from updating until
            // something activates it again.
            gameObject.SetActive(false);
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
