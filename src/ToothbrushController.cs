/*
 * Tints the brush mesh from the current hero at start and lets callers switch its animation with
 * Roll, Scrub or Idle, which also start or stop the foam.
 */
using UnityEngine;

public class ToothbrushController : MonoBehaviour
{
    public Animator brushAnim;
    public ParticleSystem foam;

    public Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start() {
        Heroes hero = GameController.instance.hero;
        Material[] mats = GetComponentInChildren<MeshRenderer>().materials;

        // The mesh needs at least two material slots; slot 0 takes the hero's accent colour with
        // an outline halfway to black, so a red accent gives a dark red outline.
        mats[0].color = HeroesMethods.AccentColor(hero);
        mats[0].SetColor("_OutlineColor", Color.Lerp(HeroesMethods.AccentColor(hero), Color.black, 0.5f));

        mats[1].color = HeroesMethods.PotionColor(hero);
    }

    public void Roll() {
        brushAnim.SetTrigger("Roll");
        foam.Play();
    }

    public void Scrub()
    {
        foam.Play();
        brushAnim.SetTrigger("Scrub");
    }

    public void Idle()
    {
        foam.Stop();
        brushAnim.SetTrigger("Idle");
    }
}
