/*
 * Declares a module over VisibleEntity with no members of its own; anything it does comes from
 * BaseModule<VisibleEntity>.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.UI;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class MinimapMarker : BaseModule<VisibleEntity>
    {
    }
}
