/*
 * Plays a star burst. The container snaps back to its anchor and rises after a short delay, while
 * the given number of star copies spin, drift out and back, and then destroy themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarBurstController : MonoBehaviour {

    public Image starPrefab;

    private RectTransform rectT;

    void Start() {
        rectT = GetComponent<RectTransform>();
    }

    public void CollectStarBurst(int stars) {
        //Cancel any LeanTween that is not related to restart weird behaviour of tweens
        LeanTween.cancel(gameObject);
        rectT.anchoredPosition = Vector2.zero;

        // The rise waits 0.75 seconds and then takes 1 second, ending half the UI width above the
        // anchor.
        LeanTween.moveY(rectT, Constants.uiWidth / 2f, 1f).setDelay(0.75f)
            .setEaseInCubic();
        
        // A stars value of zero or less spawns no stars, but the container still resets and rises.
        for (int i = 0; i < stars; i++) {
            // Random.value lies in [0,1], so each star's out-and-back trip lasts 1.5 to 2.5
            // seconds, with each leg taking half of that.
            float time = Random.value + 1.5f;
            Image img = Instantiate(starPrefab, rectT);  // Attach as child
            img.gameObject.SetActive(true);
            RectTransform rt = img.GetComponent<RectTransform>();

            // The 2.5-second spin removes the star when it finishes, which is no earlier than the
            // longest possible drift.
            LeanTween.rotateAround(rt, Vector3.forward, 720f * Util.RandomSign(), 2.5f)
                .setEaseOutCubic().setDestroyOnComplete(true);

            Vector2 pathSpot = Random.insideUnitCircle.normalized * Util.RandomInNeighbourhood(100, 0.5f);
            LeanTween.move(rt, pathSpot, time / 2).setEaseOutSine().setLoopPingPong().setRepeat(2);
        }
    }
}
