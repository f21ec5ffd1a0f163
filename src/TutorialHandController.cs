/*
 * Drives the tutorial hand's Animator through Pinch, Drag and Tap, each firing a trigger of the
 * same name.
 */
using UnityEngine;

public class TutorialHandController : MonoBehaviour
{
    Animator anim;

    void Start() {
        anim = GetComponent<Animator>();
    }

    public void Pinch()
    {
        SwitchState("Pinch");
    }

    public void Drag()
    {
        SwitchState("Drag");
    }

    public void Tap()
    {
        SwitchState("Tap");
    }

    void SwitchState(string state)
    {
        // Firing only when layer 0 is not already in that state keeps repeated calls from queuing
        // a restart.
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName(state))
        {
            anim.SetTrigger(state);
        }
    }
}
