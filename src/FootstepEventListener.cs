/*
 * Plays a footstep sound from an animation event, but only when the event's clip is a primary
 * movement clip of the entity's animation module. Awake caches the CompoundEntity and its modules.
 * OnEnable and OnDisable subscribe and unsubscribe ToggleWalkVolume on the agent's WalkRunChanged
 * event, which switches the AudioSource volume between walking and running levels.
 */
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Modules;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FootstepEventListener : MonoBehaviour
{
    //This is us.
    CompoundEntity _compoundEntity;

    AnimationModule _animMod;
    MovableAgent _moveAgent;

    //These are the possible footstep sounds.
    [SerializeField]
    public List<AudioClip> FootStepClips;

    //This AudioSource will play the sounds. It is on the prefab we are using.
    public AudioSource source;

    //This will remember what sound played last.
    int lastPlayed;
    /// <summary>
    /// Absolute volume given to the source when WalkRunChanged reports true; false restores volume
    /// 1.
    /// </summary>
    public float WalkingVolumeMultiplier = .2f;

    void OnEnable()
    {
        if (_compoundEntity != null && _compoundEntity.agent != null)
        {
            // Unity runs Awake before OnEnable, so the entity is already cached here.
            _compoundEntity.agent.WalkRunChanged += ToggleWalkVolume;
        }
    }

    void OnDisable()
    {
        if (_compoundEntity != null && _compoundEntity.agent != null)
        {
            _compoundEntity.agent.WalkRunChanged -= ToggleWalkVolume;
        }
    }
    public void ToggleWalkVolume(bool toggle)
    {
        if (toggle && source != null)
        {
            source.volume = WalkingVolumeMultiplier;
        }
        else if (source != null)
        {
            source.volume = 1;
        }
    }

    public void Awake()
    {
        _compoundEntity = gameObject.GetComponent<CompoundEntity>();
        if (_compoundEntity != null)
        {
            _animMod = _compoundEntity.animationMod;
            _moveAgent = _compoundEntity.agent;
        }
    }

    public void PlayFootStep(AnimationEvent aEvent)
    {
        //We get the clip easily by using the passed in AnimationEvent.
        bool isMove = _animMod.IsPrimaryMovementClip(aEvent.animatorClipInfo.clip);

        if (isMove)
        {
            if (FootStepClips.Count > 0 && source != null)
            {
                // With a single clip the index stays 0 and lastPlayed is not updated.
                int toPlay = 0;

                if (FootStepClips.Count > 1)
                {
                    // The upper bound is exclusive, so every index in the list can be drawn.
                    toPlay = UnityEngine.Random.Range(0, FootStepClips.Count);
                    // A repeat of the last clip moves to another index: with 3 clips and
                    // lastPlayed 2, rolling 2 gives 0; with lastPlayed 1 it gives 2.
                    if (toPlay == lastPlayed && FootStepClips.Count > 1)
                    {
                        if (lastPlayed == 0)
                        {
                            toPlay = 1;
                        }
                        else if (lastPlayed == FootStepClips.Count - 1)
                        {
                            toPlay = 0;
                        }
                        else
                        {
                            toPlay++;
                        }
                    }
                    lastPlayed = toPlay;
                }

                // A null entry in the list is skipped with a warning.
                if (FootStepClips[toPlay] != null)
                {
                    source.PlayOneShot(FootStepClips[toPlay]);
                }
                else
                {
                    Debug.LogWarning("Empty Footstep AudioClip exists for " + gameObject);
                }
            }
        }
    }
}
