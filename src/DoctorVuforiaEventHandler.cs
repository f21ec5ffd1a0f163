/*
 * Puts a doctor object on a tracked target when the target is found, plays a poof of sound and
 * particles, and shows the doctor 1.5 seconds later. When the target is lost, it hides everything
 * and cancels any reveal that is still waiting. Vuforia reports tracking changes through
 * OnTrackableStateChanged once Start has registered the handler. The scene found in Awake is used
 * to hide or show the AR target hint, except while a transition is running. showHandle links
 * Appear and Disappear, so losing the target during the delay cancels the reveal.
 */
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class DoctorVuforiaEventHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour trackable;

    public GameObject doctor;
    public Vector3 doctorPosition;
    public Vector3 doctorRotation;

    /// <summary>
    /// Handle of the waiting ShowDoctorDelayed coroutine, kept so that Disappear can cancel it.
    /// </summary>
    private MovementEffects.CoroutineHandle showHandle;
    private TotemSceneController scene;

    //-------

    private void Awake()
    {
        // Awake runs before Start, so scene is set before the handler is registered and before any
        // tracking callback can use it.
        scene = Util.FindScene<TotemSceneController>();
    }

    private void Start()
    {
        trackable = GetComponent<TrackableBehaviour>();
        // If this object has no TrackableBehaviour, the handler is never registered and no
        // tracking callback arrives.
        if (trackable)
        {
            trackable.RegisterTrackableEventHandler(this);
        }
    }

    //-------

    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        // Every status that Util.IsFound does not count, including NOT_FOUND, runs the lost path. A
        // move between two found ones (e.g. tracked to extended tracked) is no new find.
        bool wasFound = Util.IsFound(previousStatus);

        if (Util.IsFound(newStatus))
        {
            if (!wasFound)
            {
                OnTrackingFound();
            }
        }
        else
        {
            OnTrackingLost();
        }
    }

    private void OnTrackingFound()
    {
        // The doctor is moved under the target before Appear runs, so the poof particles and sound
        // play at the target.
        AcquireDoctorParental();

        //MECH-112
        ShowArTarget(false);

        Appear();

        Debug.Log("Trackable " + trackable.TrackableName + " found");
    }

    private void ShowArTarget(bool show)
    {
        // While a scene transition is running, the hint keeps its current state.
        if (!scene.transitionInProgress)
        {
            scene.ShowArTarget(show);
        }
    }

    private void OnTrackingLost()
    {
        ShowArTarget(true);
        
        Disappear();

        Debug.Log("Trackable " + trackable.TrackableName + " lost");
    }

    //-------

    private void AcquireDoctorParental()
    {
        // The local offset and rotation are applied only when the doctor is first moved under this
        // target. Later finds on the same target keep its current local pose.
        if (doctor.transform.parent != transform)
        {
            doctor.transform.parent = transform;
            doctor.transform.localPosition = doctorPosition;
            doctor.transform.localEulerAngles = doctorRotation;
        }
    }

    //========

    private void Appear()
    {
        ShowPoof(true);

        showHandle = Util.RunCoroutine(ShowDoctorDelayed(), gameObject);
    }

    private void Disappear()
    {
        ShowPoof(false);

        ShowDoctor(false);

        // Without this, a loss during the 1.5 second wait would still let ShowDoctorDelayed show
        // the doctor after everything was hidden.
        MovementEffects.Timing.KillCoroutines(showHandle);
    }

    //-------

    private void ShowDoctor(bool show)
    {
        doctor.GetComponent<Animator>().SetBool("Tracked", show);

        // Passing true includes inactive children, so parts that are currently inactive are
        // switched as well.
        Canvas[] cv = doctor.GetComponentsInChildren<Canvas>(true);
        for (var i = 0; i < cv.Length; i++)
        {
            cv[i].enabled = show;
        }

        Renderer[] renderers = doctor.GetComponentsInChildren<Renderer>(true);
        for (var i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = show;
        }

        Collider[] colliders = doctor.GetComponentsInChildren<Collider>(true);
        for (var i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = show;
        }

        DoctorController c = doctor.GetComponent<DoctorController>();

        if (show)
        {
            c.StartAnimating();
        }
        else
        {
            c.StopAnimating();
        }
    }

    private void ShowPoof(bool show)
    {
        var a = doctor.GetComponent<AudioSource>();

        if (show)
        {
            // The poof sound starts half a second after the particles.
            a.PlayDelayed(0.5f);
        }
        else
        {
            a.Stop();
        }

        ParticleSystem[] ps = doctor.GetComponentsInChildren<ParticleSystem>(true);

        for (var i = 0; i < ps.Length; i++)
        {
            if (show)
            {
                // Particle renderers are among the Renderers that ShowDoctor(false) disables, so
                // they must be turned back on before the particles can be seen.
                ps[i].GetComponent<Renderer>().enabled = true;
                ps[i].Play();
            }
            else
            {
                ps[i].Stop();
                // Clear removes live particles, so none stay on screen after the target is lost.
                ps[i].Clear();
            }
        }
    }

    //-------

    private IEnumerator<float> ShowDoctorDelayed()
    {
        // The timing runs as follows: particles start at 0 s, sound at 0.5 s and the doctor
        // appears at 1.5 s.
        yield return MovementEffects.Timing.WaitForSeconds(1.5f);

        AnalyticsUtil.Track("totem tracked", null);

        ShowDoctor(true);
    }
}
