using RENNOTIA.Nullpoint.Core;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
  /// <summary>
  /// Abstract base class implementing basic functionality in regards to
  /// managing agents who interact with an IEO.
  /// </summary>
  /// <seealso cref="RENNOTIA.Nullpoint.Environment.IEO" />
  public abstract class SingleAgentIEO : IEO
  {
    public CompoundEntity user { get; protected set; }
    public AudioClip OnStartSFX;
    public AudioClip InteractLoopSFX;

    Coroutine waitForStartCoroutine;

    /// <summary>
    /// Gets the world position that this interactable object wants Users to interact
    /// with it.
    /// </summary>
    /// <value>
    /// The interact position.
    /// </value>
    public override Vector3 InteractPosition
    {
      get
      {
        return transform.position;
      }
    }

    /// <summary>
    /// Gets the type of the ieo.
    /// </summary>
    /// <value>
    /// The type of the ieo.
    /// </value>
    public override IEOType ieoType
    {
      get { return IEOType.Basic; }
    }

    /// <summary>
    /// Determine whether the entity is currently interacting with this IEO.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <returns>
    /// true, if the IEO is actively interacting with the entity.
    /// </returns>
    public override bool IsInteracting(CompoundEntity entity)
    {
      return user == entity;
    }

    /// <summary>
    /// Initiate interaction with this IEO with the provided UserEntity.
    /// </summary>
    /// <param name="entity">UserEntity interacting with this IEO.</param>
    /// <returns>
    /// True if interaction is successful.
    /// </returns>
    public override bool Interact(CompoundEntity entity)
    {
      // Refuses while someone else holds the object or it is disabled; subclasses assign user
      // after this check.
      if (user != null || !Interactive)
      {
        return false;
      }

      if(audioSource != null)
      {
        if(OnStartSFX != null)
        {
          PlayInteractStart();
          if(InteractLoopSFX != null)
          {
            // The loop waits for the start clip to finish, so the two clips never overlap.
            waitForStartCoroutine = StartCoroutine(WaitForStartToComplete());
          }
        }
        else if(InteractLoopSFX != null)
        {
          PlayInteractLoop();
        }
      }

      return true;
    }

    private IEnumerator WaitForStartToComplete()
    {
      // Watches the shared source, so anything else that plays on it delays the loop.
      while(audioSource.isPlaying)
      {
        yield return null;
      }

      PlayInteractLoop();
    }

    private void PlayInteractLoop()
    {
      audioSource.clip = InteractLoopSFX;
      audioSource.loop = true;
      audioSource.Play();
    }

    private void PlayInteractStart()
    {
      audioSource.clip = OnStartSFX;
      audioSource.loop = false;
      audioSource.Play();
    }

    private void ClearWaitCoroutine()
    {
      if(waitForStartCoroutine != null)
      {
        StopCoroutine(waitForStartCoroutine);
        waitForStartCoroutine = null;
      }
    }

    /// <summary>
    /// Breaks the interaction.
    /// </summary>
    /// <param name="entity">The entity.</param>
    public override void BreakInteraction(CompoundEntity entity)
    {
      if (audioSource != null)
      {
        audioSource.Stop();
      }

      // Stops a pending loop start so a broken interaction does not resume sound later.
      ClearWaitCoroutine();
    }

    /// <summary>
    /// Cancels the interaction between this IEO and the provided Entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    public override void Cancel(CompoundEntity entity)
    {
      if(audioSource != null)
      {
        audioSource.Stop();
      }

      ClearWaitCoroutine();
    }

    /// <summary>
    /// Called when the interaction is successfully completed.
    /// </summary>
    protected virtual void Complete()
    {
      ClearWaitCoroutine();

      if (audioSource != null)
      {
        audioSource.Stop();
        if(OnCompleteSFX != null)
        {
          audioSource.PlayOneShot(OnCompleteSFX);
        }
      }

      // Progress resets and user clears before the event fires, so listeners see the object as
      // free.
      Progress = 0;
      user = null;
      if (InteractionComplete != null)
      {
        InteractionComplete();
      }
    }
  }
}
