/*
 * Plays background music from the Tracks list in an endless loop on one AudioSource, fading each
 * track in and out when Fade is set. Start launches the DoMusic coroutine, which picks the next
 * track at random or in order, while FadeVolume moves the volume toward a target over FadeTime
 * seconds. The Volume setter, which CGlobals.MusicVolume calls, and the fades share two values:
 * m_rCurVolume is where each fade starts and m_rMaxVolume is the level tracks fade up to. PlaySong
 * stops every running coroutine, plays one clip, then restarts the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CMusicBox : SingletonComponent<CMusicBox>
{
    #region Variables

    // Public
    public List<AudioClip> Tracks = new List<AudioClip>();

    public bool Fade = true;

    public float FadeTime = 1.0f;

    public bool Shuffle = true;

    public float Volume
    {
        get
        {
            return m_rMaxVolume;
        }
        set
        {
            // With Fade on, a separate coroutine reaches the new level gradually; without it, the
            // current, maximum and source volumes all jump to the value at once.
            if (Fade)
            {
                m_rMaxVolume = value;
                StartCoroutine(FadeVolume(value));
            }
            else
            {
                m_rMaxVolume = m_rCurVolume = _audio.volume = value;
            }
        }
    }

    // Private
    private float m_rCurVolume = 0.0f;

    private float m_rMaxVolume = 0.5f;

    #endregion Variables

    #region Methods

    protected void Start()
    {
        m_rMaxVolume = CGlobals.MusicVolume;

        if (_audio == null)
        {
            _gameobject.AddComponent<AudioSource>();
        }

        Tracks.TrimExcess();

        // With no tracks the method returns before the loop starts, so nothing plays.
        if (Tracks.Count == 0)
        {
            return;
        }

        Debug.Log("[CMusicBox] MusicBox successfully initialized with " + Tracks.Count + " songs.  Fade: " + Fade + ", Shuffle: " + Shuffle);

        // First start's the music. :D
        StartCoroutine(DoMusic());
    }

    private IEnumerator DoMusic()
    {
        int t_nCurrentSong = CRandomizer.nRandomInRange(0, Tracks.Count - 1);

        while (true)
        {
            // Load currentSong
            _audio.clip = Tracks[t_nCurrentSong];
            _audio.Play();

            // Example with fading: FadeTime 1 and a 60 s clip give a 1 s fade-in, 58 s of play and
            // a 1 s fade-out, so the next track starts as the clip ends.
            if (Fade)
            {
                StartCoroutine(FadeVolume(Volume));

                // Wait for fade-in
                yield return new WaitForSeconds(FadeTime);
            }
            else
            {
                _audio.volume = Volume;
            }

            // Wait for clip to end (or nearly end)
            if (Fade)
            {
                // Subtract fadeTime since we already waited once
                yield return new WaitForSeconds(_audio.clip.length - (FadeTime * 2f));
            }
            else
            {
                yield return new WaitForSeconds(_audio.clip.length);
            }

            // Fade out
            if (Fade)
            {
                StartCoroutine(FadeVolume(0.0f));
                yield return new WaitForSeconds(FadeTime);
            }
            else
            {
                _audio.volume = 0;
            }

            // Shuffle can draw the same index again, so a track may repeat back to back; otherwise
            // the index wraps from the last track to 0.
            if (Shuffle)
            {
                // Select a new random song
                t_nCurrentSong = CRandomizer.nRandomInRange(0, Tracks.Count - 1);
            }
            else
            {
                // Increase counter
                t_nCurrentSong++;

                // Reached end of list, start at 0, again\
                if (t_nCurrentSong >= Tracks.Count)
                {
                    t_nCurrentSong = 0;
                }
            }

            // Repeat from start!
        }
    }

    private IEnumerator PlaySong(AudioClip p_Song, float p_rVolume = 1f, bool p_fFade = true)
    {
        // Stopping all coroutines halts the DoMusic loop and any fade in progress before the
        // single clip takes over; DoMusic is started again at the end.
        StopAllCoroutines();

        if (p_fFade)
        {
            StartCoroutine(FadeVolume(0f));
            yield return new WaitForSeconds(FadeTime);
        }
        else
        {
            _audio.volume = 0f;
            _audio.Stop();
        }

        _audio.clip = p_Song;
        _audio.Play();

        if (p_fFade)
        {
            StartCoroutine(FadeVolume(p_rVolume));
            yield return new WaitForSeconds(FadeTime);

            yield return new WaitForSeconds(p_Song.length - (FadeTime * 2f));

            StartCoroutine(FadeVolume(0f));
            yield return new WaitForSeconds(FadeTime);
        }
        else
        {
            m_rCurVolume = _audio.volume = p_rVolume;

            yield return new WaitForSeconds(p_Song.length);
        }

        StartCoroutine(DoMusic());
    }

    // Smoothly increase or decrease the volume
    private IEnumerator FadeVolume(float p_rTargetVol)
    {
        float t_rDone = 0;

        do
        {
            // Progress grows by deltaTime / FadeTime each frame, so with FadeTime 1 at 60 frames
            // per second the fade takes about 60 frames. A FadeTime of 0 gives infinite progress,
            // which Lerp clamps, so the fade finishes in one frame. Each step interpolates from
            // m_rCurVolume, which changes only when a fade completes.
            t_rDone += (1f / FadeTime) * Time.deltaTime;

            _audio.volume = Mathf.Lerp(m_rCurVolume, p_rTargetVol, t_rDone);

            yield return null;
        } while (t_rDone < 1f);

        _audio.volume = m_rCurVolume = p_rTargetVol;
    }

    #endregion Methods
}
