namespace mLib
{
    /// <summary>
    /// Makes one new pooled object; mObjBaseList fills its stack with it.
    /// </summary>
    public delegate mObj.mObjBase GETmObjBase();
}
