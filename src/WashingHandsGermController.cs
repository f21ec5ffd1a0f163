/*
 * Sets up and animates one germ image: Setup places it with random offsets, picks a random sprite
 * and facing, and starts it at zero scale and volume, which Scale later raises. When act is set,
 * Update calls Act once the next timestamp passes. Act then plays one of three sounds for the
 * germ's sprite, shakes the image and schedules the next act.
 */
using UnityEngine;
using UnityEngine.UI;

public class WashingHandsGermController : MonoBehaviour
{
    public Image image;
    public AudioSource audioSource;
    private AssetsIndexController assetsIndex;
    /// <summary>
    /// Static, so all germs share it, and two sounds played in a row by any germs never use the
    /// same variant index.
    /// </summary>
    private static int lastSound = -1;

    private bool act;
    private int scaleX;
    private int heroIndex;
    private long nextActTimestamp;
    private float targetScale;
    
    public void Setup(float posX, float posY, bool act)
    {
        this.act = act;
        // The int arguments make the X offset -1 or 0; the Y offset is a float within plus or
        // minus 0.5.
        var pos = new Vector2(posX + Random.Range(-1, 1), posY + Random.Range(-0.5f, 0.5f));
        GetComponent<RectTransform>().anchoredPosition = pos;
        // Gives a scale between 1/99 and 1/50, so the pitch set below is 1.0 for 1/50 and about
        // 1.49 for 1/99, and smaller germs sound higher.
        targetScale = 1.0f / Random.Range(50, 100);
        heroIndex = Util.RandomInt(6);
        // assetsIndex is set in Awake, so Awake must have run before Setup is called.
        image.sprite = assetsIndex.sprites[heroIndex];
        scaleX = Util.RandomSign();
        ResetImageScale();
        nextActTimestamp = Util.Now() + Util.RandomInt(10000);
        transform.localScale = Vector3.zero;
        audioSource.volume = 0;
        audioSource.pitch = 2 - targetScale * 50;
    }

    private void Awake()
    {
        assetsIndex = Util.FindAssetsIndex();
        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (act && Util.Now() > nextActTimestamp)
        {
            Act();
        }
    }

    public void Scale(float scale)
    {
        transform.localScale = Vector3.one * targetScale * scale;
        audioSource.volume = scale / 5.0f;
    }

    private void ResetImageScale()
    {
        image.transform.localScale = new Vector3(scaleX, 1, 1);
    }

    public void Act()
    {
        var index = Util.RandomInt(3);
        if (index == lastSound)
        {
            index = (index + 1) % 3;
        }
        lastSound = index;
        // Sounds are grouped three per sprite: heroIndex 2 with index 1 plays entry 7.
        audioSource.PlayOneShot(assetsIndex.sounds[heroIndex * 3 + index]);
        ResetImageScale();
        // Resetting the scale and cancelling earlier tweens first makes each shake start from the
        // base scale with the same mirrored sign.
        LeanTween.cancel(image.gameObject);
        LeanTween.scaleX(image.gameObject, 0.8f * scaleX, 0.5f).setEaseShake().setRepeat(2);
        LeanTween.scaleY(image.gameObject, 1.1f, 0.5f).setEaseShake().setRepeat(2);
        nextActTimestamp = Util.Now() + Random.Range(5000, 10000);
    }
}
