using UnityEngine;

/// <summary>
/// Background music and two effect sources. While muted nothing plays; the mute flag is static so
/// it holds across scene loads.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager obj;
    public static bool ismutesound;

    [SerializeField] AudioSource bgSource, source1, source3;
    [SerializeField] AudioClip[] bgClips, source1Clips, source3Clips;

    void Awake()
    {
        obj = this;
        bgSource.mute = ismutesound;
    }

    public void PlayBgOf(int index, bool loop)
    {
        bgSource.clip = bgClips[index];
        bgSource.loop = loop;
        if (!ismutesound)
        {
            bgSource.Play();
        }
    }

    public void PlaySource1Clip(int index)
    {
        if (ismutesound)
        {
            return;
        }
        source1.clip = source1Clips[index];
        source1.Play();
    }

    public void PlaySource3Clip(int index, float delay = 0f, string label = "")
    {
        if (ismutesound)
        {
            return;
        }
        source3.clip = source3Clips[index];
        source3.PlayDelayed(delay);
        if (label != string.Empty)
        {
            Debug.Log("PlaySource3Clip " + index + label);
        }
    }

    public void StopBgM()
    {
        bgSource.Stop();
    }

    public void EnableSounds()
    {
        ismutesound = false;
    }

    public void DisableSounds()
    {
        ismutesound = true;
        source1.Stop();
        source3.Stop();
    }

    public void EnableMusic()
    {
        bgSource.mute = false;
        bgSource.Play();
    }

    public void DisableMusic()
    {
        bgSource.mute = true;
        bgSource.Stop();
    }
}
