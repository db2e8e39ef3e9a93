/*
 * Base MonoBehaviour that drives one Spine skeleton on its GameObject. initSkeletonAni caches the
 * SkeletonAnimation and SkeletonRenderer, setEventListener hooks the AnimationState callbacks to
 * abstract handlers that each subclass supplies, and setAniState plays an ANIMATIONSTATE by using
 * the enum's integer as the track index and its name as the animation name. The last TrackEntry is
 * kept in script_TE, which setTimeScale and getTimeScale read, so those two need setAniState to
 * have run first. changeSlot swaps slot art at runtime, and the remaining members set transform,
 * sorting order and tint. Subclasses call initSkeletonAni in Awake and setEventListener in Start,
 * in that order.
 */
using UnityEngine;

namespace Spine
{
    [System.Serializable]
    [AddComponentMenu("Spine/spineObj")]
    public abstract class spineObj : MonoBehaviour
    {
        [System.Serializable]
        private class SlotRegionPair
        {
            [SpineSlot("", "", false)]
            public string slot;

            [SpineAtlasRegion]
            public string region;
        }

        /// <summary>
        /// Each value is both a Spine track index and an animation name, so the order matters:
        /// idle_0 is track 0, shot_0 is track 59 and miss_0 is track 177. Inserting or reordering
        /// values moves every later animation to a different track, and each name must match an
        /// animation in the skeleton data.
        /// </summary>
        public enum ANIMATIONSTATE
        {
            idle_0,
            idle_1,
            idle_2,
            idle_3,
            idle_4,
            idle_5,
            idle_6,
            idle_7,
            idle_8,
            idle_9,
            idle_10,
            idle_11,
            idle_12,
            idle_13,
            idle_14,
            idle_15,
            idle_16,
            idle_17,
            idle_18,
            idle_19,
            idle_20,
            idle_21,
            idle_22,
            idle_23,
            idle_24,
            idle_25,
            idle_26,
            idle_27,
            idle_28,
            idle_29,
            idle_100,
            idle_101,
            idle_102,
            idle_103,
            idle_104,
            idle_200,
            idle_201,
            idle_202,
            idle_203,
            load_0,
            load_1,
            load_2,
            load_3,
            load_4,
            load_5,
            load_6,
            load_7,
            load_8,
            load_9,
            load_10,
            load_100,
            load_101,
            load_102,
            load_103,
            load_104,
            load_200,
            load_201,
            load_202,
            load_203,
            shot_0,
            shot_1,
            shot_2,
            shot_3,
            shot_4,
            shot_5,
            shot_6,
            shot_7,
            shot_8,
            shot_9,
            shot_10,
            shot_100,
            shot_101,
            shot_102,
            shot_103,
            shot_104,
            shot_200,
            shot_201,
            shot_202,
            shot_203,
            atk_0,
            atk_1,
            atk_2,
            atk_3,
            atk_4,
            atk_5,
            atk_6,
            atk_7,
            atk_8,
            atk_9,
            atk_10,
            atk_11,
            atk_12,
            atk_13,
            atk_14,
            atk_15,
            atk_16,
            atk_17,
            atk_18,
            atk_19,
            atk_20,
            atk_21,
            atk_22,
            atk_23,
            atk_24,
            atk_25,
            atk_26,
            atk_27,
            atk_28,
            atk_29,
            death_0,
            death_1,
            death_2,
            death_3,
            death_4,
            death_5,
            death_6,
            death_7,
            death_8,
            death_9,
            death_10,
            death_11,
            death_12,
            death_13,
            death_14,
            death_15,
            death_16,
            death_17,
            death_18,
            death_19,
            death_20,
            death_21,
            death_22,
            death_23,
            death_24,
            death_25,
            death_26,
            death_27,
            death_28,
            death_29,
            gun_hit_0,
            hit_0,
            gun_hit_1,
            tuna_hit_0,
            tuna_hit_1,
            cat_hit_0,
            cat_hit_1,
            cut_hit_0,
            cut_hit_1,
            rabbit_hit_0,
            rabbit_hit_1,
            laser_hit_0,
            laser_hit_1,
            back_0,
            back_1,
            back_2,
            back_3,
            back_4,
            point0_0,
            point0_1,
            point0_2,
            point0_3,
            point0_4,
            point1_0,
            point1_1,
            point1_2,
            point1_3,
            point1_4,
            point2_0,
            point2_1,
            point2_2,
            point2_3,
            point2_4,
            point3_0,
            point3_1,
            point3_2,
            point3_3,
            point3_4,
            miss_0
        }

        /// <summary>
        /// Starts at the default value idle_0, so the first setAniState treats track 0 as the
        /// previous track.
        /// </summary>
        private ANIMATIONSTATE aniState;
        private ANIMATIONSTATE aniState_Before;

        /// <summary>
        /// Holds the last factor passed to setScale, not the resulting localScale.
        /// </summary>
        private float fBaseScale;

        public SkeletonAnimation script_SA;
        /// <summary>
        /// Entry returned by the latest setAniState; null until the first call.
        /// </summary>
        public TrackEntry script_TE;

        public SkeletonRenderer script_SR;

        /// <summary>
        /// Every assignment moves the old value into aniState_Before, so setting ANISTATE outside
        /// setAniState also changes which track the next setAniState clears.
        /// </summary>
        public ANIMATIONSTATE ANISTATE
        {
            get { return aniState; }
            set { aniState_Before = aniState; aniState = value; }
        }
        public ANIMATIONSTATE ANISTATE_BEFORE
        {
            get { return aniState_Before; }
        }

        public float BASESCALE
        {
            get { return fBaseScale; }
            set { fBaseScale = value; }
        }

        /// <summary>
        /// In spine-unity SkeletonAnimation derives from SkeletonRenderer, so both fields may
        /// reference the same component; each is null when the GameObject has no matching
        /// component.
        /// </summary>
        public virtual void initSkeletonAni()
        {
            script_SA = gameObject.GetComponent<SkeletonAnimation>();
            script_SR = gameObject.GetComponent<SkeletonRenderer>();
        }

        /// <summary>
        /// Needs script_SA from initSkeletonAni. C# events keep every subscription, so calling this
        /// again makes each handler run one more time per callback.
        /// </summary>
        public virtual void setEventListener()
        {
            script_SA.state.Start += aniStartListener;
            script_SA.state.End += aniEndListener;
            script_SA.state.Complete += aniLoopListener;
            script_SA.state.Event += aniEventListener;
        }

        public abstract void aniStartListener(AnimationState aniState, int nTrackIndex);
        public abstract void aniEndListener(AnimationState aniState, int nTrackIndex);
        public abstract void aniLoopListener(AnimationState aniState, int nTrackIndex, int nLoopCount);
        public abstract void aniEventListener(AnimationState aniState, int nTrackIndex, Event e);

        /// <summary>
        /// Example: going from idle_0 to shot_0 looks at track 0 and clears it only if it is still
        /// playing "idle_0", then starts "shot_0" on track 59. The name check leaves a track alone
        /// when another animation now plays there. Choosing the same state twice clears its own
        /// track and restarts it.
        /// </summary>
        public virtual void setAniState(ANIMATIONSTATE aniState, float fStartTime, bool bLoop)
        {
            ANISTATE = aniState;
            script_TE = null;

            script_TE = script_SA.state.GetCurrent((int)ANISTATE_BEFORE);
            if (script_TE != null && string.Equals(script_TE.Animation.Name, ANISTATE_BEFORE.ToString()))
            {
                script_SA.state.ClearTrack((int)ANISTATE_BEFORE);
            }

            script_TE = script_SA.state.SetAnimation((int)ANISTATE, ANISTATE.ToString(), bLoop);
            // Starts the clip fStartTime seconds in rather than at 0.
            script_TE.time = fStartTime;
        }

        /// <summary>
        /// Changes speed for script_TE only, that is the animation started by the latest
        /// setAniState; setRuntimeScale changes the whole SkeletonAnimation.
        /// </summary>
        public virtual void setTimeScale(float animTime)
        {
            script_TE.timeScale = animTime;
        }

        public virtual float getTimeScale()
        {
            return script_TE.TimeScale;
        }

        public virtual void setTransform(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            gameObject.transform.position = pos;
            gameObject.transform.rotation = rot;
            gameObject.transform.localScale = scale;
        }

        public virtual void setPosition(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }

        public virtual void setRotation(Quaternion rot)
        {
            gameObject.transform.rotation = rot;
        }

        /// <summary>
        /// Multiplies the current x and y and leaves z. For example, localScale (2, 2, 1) with
        /// fScale 0.5 becomes (1, 1, 1) and BASESCALE becomes 0.5. Repeated calls compound, while
        /// BASESCALE keeps only the last factor.
        /// </summary>
        public virtual void setScale(float fScale)
        {
            gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * fScale, gameObject.transform.localScale.y * fScale, gameObject.transform.localScale.z);
            BASESCALE = fScale;
        }

        public void setParent(GameObject parentObj)
        {
            mLib.Lib.setParent(gameObject, parentObj);
        }

        /// <summary>
        /// Puts the skeleton's Renderer one step above parentObj's sortingOrder, so it draws over
        /// it within the same sorting layer; parentObj needs a Renderer.
        /// </summary>
        public void setSortingOrder(GameObject parentObj)
        {
            Renderer ren = script_SR.GetComponent<Renderer>();
            ren.sortingOrder = mLib.Lib.getSortingOrder(parentObj) + 1;
        }

        public void setSortingOrder(int nSortingOrder)
        {
            mLib.Lib.setSortingOrder(gameObject, nSortingOrder);
        }

        /// <summary>
        /// Arguments come in slot, region, slot, region order; for example ("gun", "gun_red",
        /// "hand", "hand_b") gives two pairs. An odd count logs an error and changes nothing.
        /// </summary>
        public virtual void changeSlot(params string[] strNames)
        {
            if (strNames.Length % 2 != 0)
            {
                Debug.LogError("Check Vertex name, UV Name Pair");
                return;
            }

            SlotRegionPair[] slotRegionPair = new SlotRegionPair[strNames.Length / 2];
            for (int i = 0; i < slotRegionPair.Length; i++)
            {
                slotRegionPair[i] = new SlotRegionPair();
                slotRegionPair[i].slot = strNames[i * 2];
                slotRegionPair[i].region = strNames[i * 2 + 1];
            }
            Apply(script_SR, slotRegionPair);

        }

        private void Apply(SkeletonRenderer skeletonRenderer, SlotRegionPair[] attachments)
        {
            // The loader searches every atlas of the skeleton data asset, so a region may come
            // from any of them.
            Atlas[] atlasArr = new Atlas[skeletonRenderer.skeletonDataAsset.atlasAssets.Length];

            for (int i = 0; i < skeletonRenderer.skeletonDataAsset.atlasAssets.Length; ++i)
            {
                atlasArr[i] = skeletonRenderer.skeletonDataAsset.atlasAssets[i].GetAtlas();
            }

            AtlasAttachmentLoader attachmentLoader = new AtlasAttachmentLoader(atlasArr);

            float scale = skeletonRenderer.skeletonDataAsset.scale;
            foreach (var slotRegionPair in attachments)
            {
                // The region name serves as both attachment name and atlas path, and no skin is
                // passed.
                var attachment = attachmentLoader.NewRegionAttachment(null, slotRegionPair.region, slotRegionPair.region);
                // Example: a region of 100 by 50 pixels at data scale 0.01 gives an attachment of
                // 1 by 0.5 units.
                attachment.Width = attachment.RegionOriginalWidth * scale;
                attachment.Height = attachment.RegionOriginalHeight * scale;

                // Opaque white means the attachment adds no tint of its own.
                attachment.SetColor(new Color(1, 1, 1, 1));
                // UpdateOffset recomputes the quad from the width and height just set, so it must
                // come after them.
                attachment.UpdateOffset();

                // Only the slot's current attachment changes and the skin is untouched. The
                // subclasses call SetToSetupPose when an animation starts, which may put back the
                // setup attachment.
                var slot = skeletonRenderer.skeleton.FindSlot(slotRegionPair.slot);
                slot.Attachment = attachment;
            }
        }

        /// <summary>
        /// Empty virtual hooks; spineBullet, spineChar and the other subclasses do not override
        /// them.
        /// </summary>
        public virtual void init()
        {

        }

        public virtual void setPlayTime()
        {

        }

        public virtual void getPlayTime()
        {

        }

        public virtual void pause()
        {

        }

        public virtual void resume()
        {

        }

        /// <summary>
        /// Sets the skeleton-wide tint, which is multiplied into every slot's colour. setRGB keeps
        /// alpha and setAlpha keeps the colour.
        /// </summary>
        public virtual void setRGBA(float R, float G, float B, float A)
        {
            script_SA.skeleton.R = R;
            script_SA.skeleton.G = G;
            script_SA.skeleton.B = B;
            script_SA.skeleton.A = A;
        }

        public virtual void resetRGBA()
        {
            // The chained assignment sets all four channels to 1, which is white at full opacity,
            // so there is no tint.
            script_SA.skeleton.R = 
                script_SA.skeleton.G =
                script_SA.skeleton.B =
                script_SA.skeleton.A = 1f;
        }

        public virtual void setRGB(float R, float G, float B)
        {
            script_SA.skeleton.R = R;
            script_SA.skeleton.G = G;
            script_SA.skeleton.B = B;
        }

        public virtual void setAlpha(float A)
        {
            script_SA.skeleton.A = A;
        }
        /// <summary>
        /// Scales playback of every track on the SkeletonAnimation, on top of any per-entry
        /// timeScale from setTimeScale; 0 freezes playback and 2 doubles its speed.
        /// </summary>
        public void setRuntimeScale(float fTimeScale)
        {
            script_SA.timeScale = fTimeScale;
        }
    }
}
