/*
 * Abstract component base that stores a private active flag exposed through bACTIVE. Its
 * lifecycle, timing and colour methods all have empty bodies, and nActive is a separate public
 * field that bACTIVE never reads.
 */
using UnityEngine;

namespace mLib.mObj
{
    [System.Serializable]
    [AddComponentMenu("mLib/mObj/mObjBase")]
    public abstract class mObjBase : MonoBehaviour, ITF_mObj
    {
        private bool bActive = false;
        public int nActive;

        public bool bACTIVE { get { return bActive; } set { bActive = value; } }

        public void init() { }
        public void start() { }
        public void setPlayTime() { }
        public void pause() { }
        public void resume() { }
        public void setRGB(float R, float G, float B) { }
        public void resetRGB() { }
        public void setAlpha(float fAlpha) { }
    }
}
