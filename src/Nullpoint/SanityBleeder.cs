/*
 * A VisibleEntity with no members of its own beyond inherited ones.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
    public class SanityBleeder : VisibleEntity
    {
    }
}
