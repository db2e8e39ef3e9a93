// Stand-in for the Spine runtime's Unity components (spine-unity): the skeleton data asset and
// the SkeletonRenderer / SkeletonAnimation scripts that run a skeleton's animation state.
using System;
using UnityEngine;

namespace Spine
{
    public class SkeletonDataAsset
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public float scale = 1f;
        public SkeletonData skeletonData = new SkeletonData(); // host only
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;

        // Each object (a copy made by Instantiate too) builds its own skeleton when it wakes.
        // The host sets skeletonDataAsset before the object wakes (a scene load, or a copy).
        protected virtual void Awake()
        {
            skeleton = null;
            if (skeletonDataAsset == null) { Debug.LogError("Missing SkeletonData asset: " + name); return; }
            skeleton = new Skeleton(skeletonDataAsset.skeletonData);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state;
        public float timeScale = 1f;
        public string AnimationName; // host only: played on track 0 from the start, when set
        public bool loop; // host only: whether AnimationName loops

        protected override void Awake()
        {
            base.Awake();
            state = null;
            if (skeleton == null) { return; }
            state = new AnimationState(skeletonDataAsset.skeletonData);
            if (!string.IsNullOrEmpty(AnimationName)) { state.SetAnimation(0, AnimationName, loop); }
        }

        private void Update()
        {
            state?.Update(Time.deltaTime * timeScale);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : Attribute
    {
        public SpineSlot(string startsWith, string dataField, bool containsBoneName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAtlasRegion : Attribute { }
}
