/*
 * Declares internal interfaces for behavior context data that supplies a source entity, optionally
 * typed, or a world position.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Entities;

namespace RENNOTIA.Nullpoint.Behavior.ContextData
{
    internal interface ISourceEntityContextData
    {
        VisibleEntity GetSource();
        T GetSource<T>() where T : VisibleEntity;
    }

    internal interface IPositionalContextData
    {
        Vector3 GetPosition();
    }
}
