namespace mLib.mObj
{
    /// <summary>
    /// The members every pooled object has; mObjBase implements them.
    /// </summary>
    public interface ITF_mObj
    {
        bool bACTIVE { get; set; }

        void init();
        void start();
        void setPlayTime();
        void pause();
        void resume();
        void setRGB(float R, float G, float B);
        void resetRGB();
        void setAlpha(float fAlpha);
    }
}
