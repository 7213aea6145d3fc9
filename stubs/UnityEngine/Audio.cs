// Stand-in for UnityEngine.AudioSource: no sound; it keeps its settings and the last clip played
// (stand-in-only lastPlayed) so a run can tell what was heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1;
        [SerializeField] bool m_Loop;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = System.Math.Clamp(value, 0, 1);
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        // Stand-in only: the clip given to the last Play or PlayOneShot.
        public AudioClip lastPlayed { get; private set; }

        public void Play() => lastPlayed = m_Clip;

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => lastPlayed = clip;
    }
}
