using UnityEngine;

/// <summary>
/// Transition screen that fades a panel and fills a progress bar, and keeps running while the next
/// scene loads in the background.
/// </summary>
public class CSonyTransition : SMTransition
{
    /// <summary>
    /// How long to display transition, in seconds
    /// </summary>
    public float Duration = 2.0f;

    /// <summary>
    /// Progress bar sprite
    /// </summary>
    public UISprite LoadingSprite;

    /// <summary>
    /// Progress bar sound
    /// </summary>
    public AudioClip LoadingSound;

    /// <summary>
    /// Panel controlling visibility
    /// </summary>
    public UIPanel Panel;

    /// <summary>
    /// Set of tweeners that'll animate the progress bar (e.g. pulse it)
    /// </summary>
    public UITweener[] LoadingTweeners = new UITweener[1];

    /// <summary>
    /// Volume adjustment for transition sounds
    /// </summary>
    public float LoadingSoundVolume = 0.5f;

    /// <summary>
    /// Progress
    /// Value between 0 and 1. 0 means the transition just began, 1 means the
    /// transition just finished
    /// </summary>
    private float m_rProgress;

    protected override void Prepare()
    {
        switch (this.state)
        {
        case SMTransitionState.Out:
            // Fading out starts invisible with an empty bar; fading in starts fully shown with a
            // full bar, so each phase picks up where the other left off.
            Panel.alpha = 0.0f;
            LoadingSprite.fillAmount = 0.0f;
            LoadingSprite.invert = true;
            break;

        case SMTransitionState.In:
            // Play a little sound
            AudioSource.PlayClipAtPoint(LoadingSound, _transform.position,
                CGlobals.SFXVolume * LoadingSoundVolume);

            Panel.alpha = 1.0f;
            LoadingSprite.fillAmount = 1.0f;
            LoadingSprite.invert = false;
            break;
        }
    }

    protected override bool Process(float p_rElapsed)
    {
        // Process the progress, from the perspective of the duration of the
        // fade. (So, when we're fading in, duration means the amount of time
        // remaining until we completely fade-in)
        var rDuration = p_rElapsed;
        switch (this.state)
        {
        case SMTransitionState.Out:
            // We're fading out, then do nothing and process from the
            // perspective of elapsed time
            break;

        case SMTransitionState.In:
            // We're fading in, process from the perspective of duration
            rDuration = this.Duration - rDuration;
            break;
        }
        this.m_rProgress = SMTransitionUtils.SmoothProgress(0.0f,
            this.Duration, rDuration);

        // Set the progress
        this.Panel.alpha = Mathf.Clamp(this.m_rProgress * 4.0f, 0, 1.0f);
        this.LoadingSprite.fillAmount = this.m_rProgress;

        var bIsLoadingBG = false;
        if (CGlobals.InterimData.OpenRegistry != null)
        {
            bIsLoadingBG = CGlobals.InterimData.OpenRegistry.fIsLoadingBG;
        }

        // Continue fading for at least the duration, plus loading
        return (p_rElapsed < this.Duration) || bIsLoadingBG;
    }

    protected override YieldInstruction LoadLevel()
    {
        // While loading, turn on tweeners, that will pulse transition arrow
        for (var i = 0; i < this.LoadingTweeners.Length; i++)
        {
            // Every element is played, so each slot must be assigned.
            this.LoadingTweeners[i].PlayForward();
        }

        return base.LoadLevel();
    }
}
