/*
 * Tints every tooth with the dirty color at start. AnimatePolish then runs a fixed timed script
 * that tweens the teeth toward white in stages. StartShining and StopShining play and stop the
 * particle system found in the children.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeethController : MonoBehaviour {

    /// <summary>
    /// Awake overwrites this public field with this object's own Animator, so any value set in the
    /// Inspector is replaced.
    /// </summary>
    public Animator anim;

    private ParticleSystem sparks;

    public MeshRenderer[] teeth;
    public Color dirtyColor;

    void Awake() {
        anim = GetComponent<Animator>();
        // Only the first ParticleSystem found among the children is used for the sparks.
        sparks = GetComponentInChildren<ParticleSystem>();
    }

    void Start() {
        // Set teeth as dirty
        foreach (var tooth in teeth) {
            // Reading .material gives each renderer its own material instance, so every tooth can
            // be tinted separately without touching the shared material.
            tooth.material.color = dirtyColor;
        }
    }
    
    public void StartShining() {
        sparks.Play();
    }

    public void StopShining() {
        sparks.Stop();
    }

    public void AnimatePolish() {
        Util.RunCoroutine(AnimatePolishCr(), gameObject);
    }

    /// <summary>
    /// The script uses indexes 0 to 19, so teeth needs at least 20 entries. With fewer, Polish
    /// throws partway through.
    /// </summary>
    private IEnumerator<float> AnimatePolishCr() {
        // First pass: teeth 0 to 9 go half-way to white, two at a time. Each 4-second tween ends
        // before the 5-second wait moves on to the next pair.
        Polish(0, 0.5f, 4f);
        Polish(1, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);
        Polish(2, 0.5f, 4f);
        Polish(3, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);        
        Polish(4, 0.5f, 4f);
        Polish(5, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);        
        Polish(6, 0.5f, 4f);
        Polish(7, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);        
        Polish(8, 0.5f, 4f);
        Polish(9, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);
        // The same ten teeth are then finished to full white in reverse order, from 9 back to 0.
        Polish(9, 1, 4f);
        Polish(8, 1, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);

        // The middle teeth finish one at a time with 2-second tweens and 2.5-second gaps.
        Polish(7, 1, 2);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(6, 1, 2);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(5, 1, 2);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(4, 1, 2);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(3, 1, 2);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(2, 1, 2);
        yield return MovementEffects.Timing.WaitForSeconds(3);

        Polish(1, 1, 4f);
        Polish(0, 1, 4f);
        // A 15-second pause separates the first set of teeth from the second.
        yield return MovementEffects.Timing.WaitForSeconds(15f);

        // Second pass: teeth 19 down to 10 go half-way, then finish to white from 10 up to 19,
        // with the same timings as the first pass.
        Polish(19, 0.5f, 4f);
        Polish(18, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);

        Polish(17, 0.5f, 4f);
        Polish(16, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);
        
        Polish(15, 0.5f, 4f);
        Polish(14, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);
        
        Polish(13, 0.5f, 4f);
        Polish(12, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);
        
        Polish(11, 0.5f, 4f);
        Polish(10, 0.5f, 4f);
        yield return MovementEffects.Timing.WaitForSeconds(5f);
        Polish(10, 1, 4f);
        Polish(11, 1, 4f);

        yield return MovementEffects.Timing.WaitForSeconds(5f);

        Polish(12, 1, 2f);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(13, 1, 2f);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(14, 1, 2f);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(15, 1, 2f);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(16, 1, 2f);
        yield return MovementEffects.Timing.WaitForSeconds(2.5f);

        Polish(17, 1, 2f);
        yield return MovementEffects.Timing.WaitForSeconds(3f);

        Polish(18, 1, 4f);
        // No wait follows, so the coroutine ends while these last two tweens are still running.
        Polish(19, 1, 4f);
    }

    /// <summary>
    /// LeanTween.color starts from the tooth's current color, so a call with amount 1 after one
    /// with 0.5 carries on from the half-way tint.
    /// </summary>
    private void Polish(int toothIndex, float amount, float duration) {
        // For example, a dirty color of (0.6, 0.5, 0.2) with amount 0.5 gives (0.8, 0.75, 0.6).
        LeanTween.color(teeth[toothIndex].gameObject, Color.Lerp(dirtyColor, Color.white, amount), duration);
    }
}
