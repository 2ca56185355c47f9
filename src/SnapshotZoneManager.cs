using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Singleton that manages the transitioning of audio mixer snapshot zones
/// </summary>
public class SnapshotZoneManager : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake becomes current.
    /// </summary>
    [HideInInspector]
    public static SnapshotZoneManager current;

    AudioMixerSnapshot currentSnapShot;
    public void SetNewSnapShot(AudioMixerSnapshot snapShot, float transitionTime)
    {
        // Asking again for the snapshot already active does nothing, so the transition is not
        // restarted.
        if (snapShot == currentSnapShot)
        { return; }

        snapShot.TransitionTo(transitionTime);
        currentSnapShot = snapShot;
    }   

        // Use this for initialization
    void Awake()
    {
        current = this;
    }
}
