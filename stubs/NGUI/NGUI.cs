// Stand-in for NGUI (the user-interface kit): the widgets src/ uses, keeping their values. No
// drawing and no input of their own.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public int fontSize = 16;
}

public class UISprite : MonoBehaviour
{
    private float fill = 1f;

    public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
}

public class UIScrollView : MonoBehaviour { }

public class UIScrollBar : MonoBehaviour
{
    private float val;
    public Action onChange; // host only: the scene binds the handler NGUI's onChange would call

    public float value
    {
        get { return val; }
        set
        {
            float v = Math.Clamp(value, 0f, 1f);
            if (v == val) { return; }
            val = v;
            onChange?.Invoke();
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f; // set by the scene, as in the editor
    public bool repositionNow;

    // Active children in a row, in child order, each cellWidth after the one before.
    public void Reposition()
    {
        int n = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) { continue; }
            child.localPosition = new Vector3(n * cellWidth, 0f, 0f);
            n++;
        }
    }

    private void Update()
    {
        if (!repositionNow) { return; }
        repositionNow = false;
        Reposition();
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}
