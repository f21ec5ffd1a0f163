/*
 * Wind column at the top or bottom edge, at y 9 or -9 and turned 180° when upsideDown. On each
 * physics step the course player stays inside, it pushes the player up by 30 from the bottom or
 * down by 20 from the top.
 */
using UnityEngine;

public class LunettaCourseBlowerController : MonoBehaviour {
    
    public bool upsideDown;

    void Start() {
        Util.SetLocalPosY(transform, upsideDown ? -9 : 9);
        transform.localEulerAngles = new Vector3(0, 0, upsideDown ? 180 : 0);
        GetComponent<SpriteRenderer>().flipX = upsideDown;
    }

    void OnTriggerStay2D(Collider2D other) {
        LunettaCoursePlayerController player = other.GetComponent<LunettaCoursePlayerController>();
        if(player != null) {
            float force = upsideDown ? 30 : -20;
            other.attachedRigidbody.AddForce(new Vector2(0, force));
        }
    }

}
