/*
 * Destroys its game object once elapsed time reaches DeathTime, or the attached particle system's
 * duration when UseParticleTime is set, whichever comes first.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
    public float DeathTime;
    public bool UseParticleTime;
    float _currentDeathTimer;
    ParticleSystem _particle;
    void Start() {
        if (UseParticleTime) {
            _particle = GetComponent<ParticleSystem>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        _currentDeathTimer += Time.deltaTime;
        if (_currentDeathTimer >= DeathTime) {
            Destroy(gameObject);
        }
        // _particle stays null when UseParticleTime is off or no ParticleSystem is attached,
        // leaving only DeathTime in effect.
        if (_particle != null && _currentDeathTimer >= _particle.duration) {
            Destroy(gameObject);
        }
    }
}
