/*
 * Holds the game's sound clips in one asset reached through
 * ScriptableSingleton<AudioSources>.Instance. That accessor loads it from Resources by the type
 * name, so the asset must be named AudioSources. Callers read the public clip fields directly; the
 * class has no logic of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AudioSources", menuName = "AudioSources")]
public class AudioSources : ScriptableSingleton<AudioSources>
{
    public AudioClip clickBtn;
    /// <summary>
    /// An array rather than a single clip, so block breaking can have several sounds.
    /// </summary>
    public AudioClip[] blockBreaks;
    public AudioClip blockFall;
    public AudioClip coin;
    public AudioClip scoreScroll;
    public AudioClip gemAudio;
    public AudioClip openBox;
    public AudioClip newThings;
    public AudioClip changeWorld;
    public AudioClip buildAudio;
    public AudioClip hammerAudio;
    public AudioClip changeColorAudio;
    public AudioClip shuffleAudio;
    public AudioClip gameFailAudio;
    public AudioClip gameOverAudio;
    public AudioClip passLevelAudio;
    public AudioClip coinRainAudio;
    public AudioClip getBoxAudio;
    public AudioClip buildFinishAudio;
    public AudioClip blocksBoomAudio;
    public AudioClip Action_1Audio;
    public AudioClip Action_2Audio;
    public AudioClip Action_3Audio;
    public AudioClip Action_4Audio;
    public AudioClip ShowIncomeAdditionAudio;
    public AudioClip ShowText1Audio;
    public AudioClip ShowText2Audio;
    public AudioClip ShowText3Audio;
    public AudioClip BgMusic;
}
