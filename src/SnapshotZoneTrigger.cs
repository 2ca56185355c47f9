using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Trigger that calls the Audio Mixer to transition to a different audio mixer snapshot
/// 
/// Listens for cameras with main tag.
/// 
/// I had issues using the regular OnTriggerEnter with the solution from: 
/// http://answers.unity3d.com/questions/804942/using-the-audiolistener-to-trigger-audio-mixers-s.html
/// 
/// No need for OntriggerExit as we want Snapshot transitions to be one way.
/// 
/// </summary>
public class SnapshotZoneTrigger : MonoBehaviour
{
    public AudioMixerSnapshot snapshot;
    public float TransitionTime = 1;


    /// <summary>
    /// Only the MainCamera tag counts; there is no exit handler, so the change holds after the
    /// camera leaves.
    /// </summary>
    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "MainCamera")
        {
            // With no manager present, the snapshot change still happens but same-snapshot
            // requests are not filtered out.
            if (SnapshotZoneManager.current != null)
            { SnapshotZoneManager.current.SetNewSnapShot(snapshot, TransitionTime); }
            else
            { snapshot.TransitionTo(TransitionTime); }
        }
    }
}
