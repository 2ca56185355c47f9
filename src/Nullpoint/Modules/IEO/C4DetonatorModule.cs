using RENNOTIA.Nullpoint.Behavior;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules.IEO
{
    /// <summary>
    /// More or less functions the same as ComplexItemHandleModule.
    /// </summary>
    public class C4DetonatorModule : ComplexItemHandleModule
    {
    }
}
