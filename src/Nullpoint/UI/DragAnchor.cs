/*
 * At Start, registers its own transform as Draggable's shared drag parent.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.UI
{
    public class DragAnchor : MonoBehaviour
    {
        void Start() {
            Draggable.SetDragAnchor(this);
        }
    }
}
