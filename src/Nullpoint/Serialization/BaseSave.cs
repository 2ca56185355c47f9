/*
 * Abstract common base for save objects: a ScriptableObject that implements ISaveScriptableObject,
 * with no members of its own.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Serialization
{
    public abstract class BaseSave : ScriptableObject, ISaveScriptableObject {}
}
