// The music box's tracks, fades and volumes, and the volumes kept across runs.
using UnityEngine;
using Xunit;

public class CMusicTests : CAppTest
{
    static CMusicBox MusicBox()
    {
        return Find("MusicBox").GetComponent<CMusicBox>();
    }

    static AudioSource Audio()
    {
        return Find("MusicBox").GetComponent<AudioSource>();
    }

    [Fact]
    public void TracksPlayInTurnFadingInAndOut()
    {
        vRun("wait 0.1");
        // With shuffle off, the two tracks take turns: after the first ends the other plays, and
        // then the first plays again.
        MusicBox().Shuffle = false;
        string t_strFirst = Audio().clip.name;
        Assert.True(fLogged("[Audio] play '" + t_strFirst + "'"));
        // A track starts almost silent and fades up to the full 0.5 within one second.
        Assert.InRange(Audio().volume, 0.001f, 0.2f);
        vRun("wait 1");
        Assert.Equal(0.5f, Audio().volume);

        // The fade-out begins while the first clip is still playing; within 2 seconds the next
        // clip starts near silence.
        vWaitUntil(delegate { return Audio().volume < 0.5f; }, 30f);
        Assert.Equal(t_strFirst, Audio().clip.name);
        vWaitUntil(delegate { return Audio().clip.name != t_strFirst; }, 2f);
        Assert.InRange(Audio().volume, 0f, 0.05f);
        Assert.True(fLogged("[Audio] play '" + Audio().clip.name + "'"));
        Assert.Equal(t_strFirst == "Track1" ? "Track2" : "Track1", Audio().clip.name);
        vWaitUntil(delegate { return Audio().clip.name == t_strFirst; }, 31f);
    }

    [Fact]
    public void VolumesReachTheMusicAndTheSoundsClamped()
    {
        vToLogin();
        // The box takes the new music volume at once and the audio source reaches it after a fade;
        // values are clamped to 0..1, so 3 reads as 1 and -1 as 0.
        CGlobals.MusicVolume = 0.2f;
        Assert.Equal(0.2f, MusicBox().Volume);
        vRun("wait 1.1");
        Assert.Equal(0.2f, Audio().volume);
        CGlobals.MusicVolume = 3f;
        Assert.Equal(1f, CGlobals.MusicVolume);
        vRun("wait 1.1");
        Assert.Equal(1f, Audio().volume);

        CGlobals.SFXVolume = 0.8f;
        CTools.vLoadScene("scn_Account");
        // At an SFX volume of 0.8 the loading sound is logged playing at 0.40.
        vWaitUntil(delegate { return fLogged("[Audio] play 'LoadingSound' at volume 0.40"); }, 3f);
        CGlobals.SFXVolume = -1f;
        Assert.Equal(0f, CGlobals.SFXVolume);
    }

    [Fact]
    public void VolumesAreKeptOnQuitAndReadAtTheNextStart()
    {
        vRun("wait 0.1");
        CGlobals.MusicVolume = 0.3f;
        CGlobals.SFXVolume = 0.7f;
        // Quit writes the volumes to the "bgm" and "sfx" prefs, and they survive Reset. Setting
        // 0.5 afterwards does not reach them, since the next start reads 0.7 again.
        Engine.Quit();
        Engine.Reset();
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("bgm"));
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("sfx"));
        CGlobals.SFXVolume = 0.5f;

        CHost.vStart();
        vRun("wait 1.1");
        Assert.Equal(0.3f, CGlobals.MusicVolume);
        Assert.Equal(0.7f, CGlobals.SFXVolume);
        // The float check allows 3 decimal places.
        Assert.Equal(0.3f, Audio().volume, 3);
    }
}
