/*
 * Starts endless tweens on the dust, saw, pick and hammer when the scene begins, with each target
 * taken from the object's position or scale at Start.
 */
using UnityEngine;

public class WorkInProgressController : MonoBehaviour
{
    public GameObject dust;
    
    public GameObject saw;
    public GameObject hammer;
    public GameObject pick;
    
    void Start()
    {
        LeanTween.scale(dust, new Vector2(0.45f, 0.45f), 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        // setLoopClamp restarts each 16-second turn from the beginning instead of reversing it.
        LeanTween.rotateAround(dust, Vector3.forward, 360f, 16f).setLoopClamp();
        
        LeanTween.moveLocal(saw, saw.transform.localPosition + new Vector3(1f, 0.4f, 0), 0.33f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
        LeanTween.scale(saw, saw.transform.localScale * 0.75f, 0.6f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();

        LeanTween.rotateZ(pick, -10f, 0.25f).setEase(LeanTweenType.easeOutBack).setLoopPingPong();
        // The 0.2 and 0.4 second delays stagger the pick and hammer pulses against the saw's
        // pulse, which has the same 0.6-second length.
        LeanTween.scale(pick, pick.transform.localScale * 0.75f, 0.6f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        
        LeanTween.rotateZ(hammer, 45f, 0.25f).setEase(LeanTweenType.easeInBack).setLoopPingPong();
        // The hammer's scale pulse runs on its parent, which leaves the hammer's own transform to
        // the rotation tween; this requires the hammer to have a parent.
        var holder = hammer.transform.parent.gameObject;
        LeanTween.scale(holder, holder.transform.localScale * 0.75f, 0.6f).setDelay(0.4f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }
}
