using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    /// <summary>
    /// Plays the interface's sounds (buttons, orders, notes) through its own AudioSource.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class GUIAudioManager : MonoBehaviour
    {
        public static GUIAudioManager current;

        private AudioSource _audioSource;

        private void Awake()
        {
            current = this;
            _audioSource = GetComponent<AudioSource>();
        }

        public void PlaySound(AudioClip clip)
        {
            _audioSource.PlayOneShot(clip);
        }
    }
}
