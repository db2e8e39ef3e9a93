namespace mLib
{
    /// <summary>
    /// The kinds of pooled object; mObjBaseCtrl keeps one pool per kind.
    /// </summary>
    public enum OBJKIND
    {
        CHA,
        EFF,
    }
}
