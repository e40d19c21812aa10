// Stand-in for the Scene Manager plug-in's SMTransition (plain, for running the app on .NET).
using System.Collections;
using UnityEngine;

// Survives the load: Out (Process until false), LoadLevel, In (Process until false), then destroyed.
public class SMTransition : CBaseComponent
{
    // The scene to load.
    public string screenId;

    public SMTransitionState state { get; protected set; }

    protected void Start()
    {
        StartCoroutine(vRunTransition());
    }

    private IEnumerator vRunTransition()
    {
        state = SMTransitionState.Out;
        Prepare();
        float t_rElapsed = 0f;
        while (Process(t_rElapsed))
        {
            yield return null;
            t_rElapsed += Time.deltaTime;
        }

        state = SMTransitionState.Hold;
        yield return LoadLevel();

        state = SMTransitionState.In;
        Prepare();
        t_rElapsed = 0f;
        while (Process(t_rElapsed))
        {
            yield return null;
            t_rElapsed += Time.deltaTime;
        }

        Destroy(gameObject);
    }

    protected virtual void Prepare()
    {
    }

    // Returns true while the current state goes on.
    protected virtual bool Process(float p_rElapsed)
    {
        return false;
    }

    protected virtual YieldInstruction LoadLevel()
    {
        Application.LoadLevel(screenId);
        return null;
    }
}
