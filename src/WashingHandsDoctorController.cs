/*
 * Drives a talking doctor character: StartAnimating loads four speech steps into the child
 * BalloonController and starts it, and the balloon events hooked in OnEnable call back into this
 * class. Each step start begins lip movement and picks an Animator trigger or eye motion by step
 * index, while step completion or skip only clears talking so the current lip cycle can finish.
 * The talking and lipsMoving flags are shared by StartTalking and the self-restarting MoveLips
 * coroutine so that only one lip loop runs. When the balloon ends, the scene controller moves to
 * the next scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class WashingHandsDoctorController : MonoBehaviour
{
    public Heroes doctor;

    /// <summary>
    /// Found in Awake on a child; blend shapes 0 and 2 carry the lip motion, and 3, 5 and 6 the eye
    /// motion.
    /// </summary>
    private SkinnedMeshRenderer mesh;
    private BalloonController balloon;
    private Animator anim;

    /// <summary>
    /// talking tells whether speech is active now; lipsMoving tells whether a MoveLips loop is
    /// still running, which can stay true for one cycle after talking is cleared.
    /// </summary>
    private bool talking;
    private bool lipsMoving;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        mesh = GetComponentInChildren<SkinnedMeshRenderer>();
        balloon = GetComponentInChildren<BalloonController>();
    }

    private void OnEnable()
    {
        // Relies on balloon being found in Awake; the handlers are removed again in OnDisable so
        // re-enabling does not add a second handler for each event.
        balloon.onBalloonStart += OnBalloonStart;
        balloon.onBalloonEnd += OnBalloonEnd;
        balloon.onBalloonStep += OnBalloonStep;
        balloon.onBalloonStepComplete += OnBalloonStepComplete;
        balloon.onBalloonStepSkipped += OnBalloonStepSkipped;
    }

    private void OnDisable()
    {
        balloon.onBalloonStart -= OnBalloonStart;
        balloon.onBalloonEnd -= OnBalloonEnd;
        balloon.onBalloonStep -= OnBalloonStep;
        balloon.onBalloonStepComplete -= OnBalloonStepComplete;
        balloon.onBalloonStepSkipped -= OnBalloonStepSkipped;
    }

    public void StartAnimating()
    {
        // Replaces any previous steps; each entry's position in this array is the step number
        // OnBalloonStep switches on.
        balloon.steps = new BalloonStep[]
        {
            BalloonStep.Build("washingHands_greetings", "washingHands_greetings", "washingHands/"),
            BalloonStep.Build("washingHands_germs", "washingHands_germs", "washingHands/"),
            BalloonStep.Build("washingHands_hands", "washingHands_hands", "washingHands/"),
            BalloonStep.Build("washingHands_getRid", "washingHands_getRid", "washingHands/"),
        };
        
        balloon.StartTalking();
    }

    public void StopAnimating()
    {
        balloon.StopTalking();
        // The flags are cleared so a later StartTalking can start a fresh MoveLips loop, because a
        // killed loop never reaches its own reset of lipsMoving.
        talking = false;
        lipsMoving = false;
        Util.KillCoroutines(gameObject);
        // Returns the face to rest: shape 0 at full weight, matching the end of a MoveLips cycle,
        // and shapes 1 to 6 at zero.
        mesh.SetBlendShapeWeight(0, 100);
        for (var i = 1; i < 7; i++)
        {
            mesh.SetBlendShapeWeight(i, 0);
        }
    }
    
    public void StartTalking()
    {
        // These keep a second MoveLips loop from starting when a new step begins while the lips
        // are still moving: a loop still in its last cycle sees talking again and goes on.
        if (talking)
        {
            return;
        }

        talking = true;
        if (lipsMoving)
        {
            return;
        }
        lipsMoving = true;
        Util.RunCoroutine(MoveLips(), gameObject);
    }

    public void StopTalking()
    {
        talking = false;
    }

    private IEnumerator<float> MoveLips()
    {
        var duration = Util.RandomFromXTo2X(0.15f);
        // Random.Range with int arguments gives a whole number from 75 to 99, so the peak weight
        // of shape 2 changes each cycle.
        float factor = Random.Range(75, 100);
        // Shape 2 opens while shape 0 falls from 100 to 0 over the same duration; only the second
        // tween is waited on, and the pair then reverses.
        Util.RunCoroutine(Util.LerpBlendShape(mesh, 2, 0f, factor, duration), gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 100f, 0, duration), gameObject);
        Util.RunCoroutine(Util.LerpBlendShape(mesh, 2, factor, 0f, duration), gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 0f, 100f, duration), gameObject);

        // Loop
        lipsMoving = talking;
        // Each restart is a new coroutine, so every cycle draws a fresh duration and factor; when
        // talking is false, lipsMoving has just become false and StartTalking will start the next
        // loop.
        if (talking)
        {
            Util.RunCoroutine(MoveLips(), gameObject);
        }
    }

    /// <summary>
    /// With duration 5, the waited steps take 5/3, 5/6, 5/6 and 5/3 seconds, 5 in total, and the
    /// unsquint starts 2.5 seconds in, just as the 2.5-second squint ends.
    /// </summary>
    private IEnumerator<float> MoveEyes(float duration)
    {
        // Squint
        Util.RunCoroutine(Util.LerpBlendShape(mesh, 3, 0f, 50f, duration / 2f), gameObject);
        // Blink
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 5, 0f, 100f, duration / 3f), gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 5, 100f, 0f, duration / 6f), gameObject);
        // Unsquint
        Util.RunCoroutine(Util.LerpBlendShape(mesh, 3, 50f, 0f, duration / 2f), gameObject);
        // Blink
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 6, 0f, 100f, duration / 6f), gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 6, 100f, 0f, duration / 3f), gameObject);
    }
    
    
    // Balloon Callbacks

    private void OnBalloonStart()
    {
    }

    private void OnBalloonStep(int step)
    {
        // Called on every step so the lips move for each line; StartTalking ignores the call if
        // talking is already set.
        StartTalking();
        switch (step)
        {
            case 0:
                anim.SetTrigger("Greet");
                break;

            case 1:
                anim.SetTrigger("Gesture");
                break;

            case 2:
                Util.RunCoroutine(MoveEyes(5f), gameObject);
                anim.SetTrigger("ShowHands");
                break;
            
            // With the four steps set in StartAnimating, only step 3 reaches this branch.
            default:
                Util.RunCoroutine(MoveEyes(5f), gameObject);
                break;
        }
    }

    private void OnBalloonStepComplete(int step)
    {
        // Only clears the flag; the lips stop after the running cycle ends.
        StopTalking();
    }
    
    private void OnBalloonStepSkipped(int step)
    {
        StopTalking();
    }

    private void OnBalloonEnd()
    {
        Util.FindScene<WashingHandsDoctorSceneController>().GoToNextScene();
    }
}
