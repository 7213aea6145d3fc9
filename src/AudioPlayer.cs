/*
 * Holds a scene-surviving player with one looping music source and one effect source, reached
 * through the static instance set in Awake.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public static AudioPlayer instance;

    [SerializeField] AudioSource music;
    [SerializeField] AudioSource effect;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        music.clip = ScriptableSingleton<AudioSources>.Instance.BgMusic;
        music.loop = true;
        music.Play();
    }

    //音效
    public void Play(AudioClip clip)
    {
        effect.PlayOneShot(clip);
    }

    //0:关 1:开
    public void SetMusicVolume(int volume)
    {
        // The int volume of 0 mutes and 1 gives full volume.
        music.volume = volume;
    }

    public void SetEffectVolume(int volume)
    {
        effect.volume = volume;
    }
}
