/*
 * On start, when the main camera is wider than targetAspect, shrinks the assigned transforms by
 * targetAspect / aspect, so an aspect of 2.0 against 16:9 gives about 0.889. Backgrounds are
 * scaled only vertically, and adaptSize is scaled uniformly. adaptRelativeToBackground is also
 * scaled uniformly, with its Y position scaled too so it keeps its place on the background.
 */
using UnityEngine;

public class WideAspectAdapter : MonoBehaviour
{
    public Transform[] background;
    public Transform[] adaptSize;
    public Transform[] adaptRelativeToBackground;
    public float targetAspect = 16f / 9f;
    
    void Start()
    {
        var aspect = Camera.main.aspect;
        
        if (aspect < targetAspect)
        {
            return;
        }

        var scale = targetAspect / aspect;

        foreach (var bg in background)
        {
            bg.localScale = new Vector3(1, scale, 1);
        }

        foreach (var t in adaptSize)
        {
            t.localScale = t.localScale * scale;
        }

        foreach (var t in adaptRelativeToBackground)
        {
            t.localScale = t.localScale * scale;
            Util.SetLocalPosY(t, t.localPosition.y * scale);
        }
    }
}
