/*
 * Animates one bat after a one-second delay. The wings flap in ping-pong loops and the body swings
 * vertically across twice the radius, and also sideways when circling. Each swing starts part-way
 * through its cycle by offset, so a flock spreads along the path. A shot or the player touching
 * the bat makes it vanish, and the hit is reported to LunettaCourseSceneController.
 */
using System.Collections;
using UnityEngine;

public class LunettaCourseBatController : MonoBehaviour {

    public GameObject wingL;
    public GameObject wingR;

    public float radius;
    public float duration;
    public bool circling;

    public float offset;

    public LeanTweenType ease;

    IEnumerator Start() {

        yield return new WaitForSeconds(1);

        // An ease left at its zero value falls back to sine in-out.
        if(ease == 0) ease = LeanTweenType.easeInOutSine;

        LeanTween.rotateZ(wingL, 30, 0.3f).setFrom(-10).setLoopPingPong();
        LeanTween.rotateZ(wingR, -30, 0.3f).setFrom(10).setLoopPingPong();

        Vector3 pos = transform.position;

        // offset*2 spans one full there-and-back cycle; the remainder becomes the share of
        // duration already passed. For offset 0.7, off 1.4 becomes 0.4 with the ends swapped, so
        // the bat starts 40% through its downward leg.
        float[] verticalLeg = OffsetFromTo(offset * 2, pos.y - radius, pos.y + radius);

        LeanTween.moveLocalY(gameObject, verticalLeg[2], duration).setFrom(verticalLeg[1]).setPassed(verticalLeg[0] * duration)
            .setEase(ease).setLoopPingPong();

        if(circling) {     
            // The extra 0.5 is a quarter of a full cycle, so the sideways swing leads the vertical
            // one and the two together trace a closed loop to the right of the start.
            float[] horizontalLeg = OffsetFromTo(offset * 2 + 0.5f, pos.x, pos.x + radius * 2);         
            LeanTween.moveLocalX(gameObject, horizontalLeg[2], duration).setFrom(horizontalLeg[1]).setPassed(horizontalLeg[0] * duration)
                .setEase(ease).setLoopPingPong();
        }
    }

    /// <summary>
    /// Each whole step above 1 swaps the ends, so positive input ends in (0, 1] and zero or
    /// negative input passes through unchanged.
    /// </summary>
    float[] OffsetFromTo(float off, float from, float to) {
        while(off > 1) {
            off--;
            float temp = from;
            from = to;
            to = temp;
        }
        return new float[] { off, from, to };
    }    

    public void Vanish() {
        // Tweens are cancelled so the flapping and path loops stop. The collider is turned off so
        // the bat cannot hit again during its last second.
        LeanTween.cancel(gameObject);
        GetComponent<Collider2D>().enabled = false;
        LeanTween.scale(gameObject, Vector3.zero, 0.1f);
        GetComponentInChildren<ParticleSystem>().Play();
        Destroy(gameObject, 1);
    }

    void OnTriggerEnter2D(Collider2D other) {
        LunettaCourseShotController shot = other.GetComponent<LunettaCourseShotController>();
        if(shot != null) {
            Vanish();
            shot.Vanish();
            GameHitDesc hitDesc = new GameHitDesc();
            hitDesc.goodHit = true;
            hitDesc.points = 25;
            hitDesc.position = transform.position;
            Util.FindScene<LunettaCourseSceneController>().OnHit(hitDesc);
        } else {
            LunettaCoursePlayerController player = other.GetComponent<LunettaCoursePlayerController>();
            if(player != null) {
                Vanish();
                player.GetAilment();
                GameHitDesc hitDesc = new GameHitDesc();
                hitDesc.energyChange = -0.3f;
                hitDesc.position = player.transform.position;
                Util.FindScene<LunettaCourseSceneController>().OnHit(hitDesc);
            }
        }

    }

}
