/*
 * Field-only property attribute that holds a GUIContent label; the string constructor wraps its
 * text in a new GUIContent and passes it to the other constructor.
 */
using System;

namespace RENNOTIA.AssetManagment
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LabelAttribute : UnityEngine.PropertyAttribute
    {
        public LabelAttribute(string label) : this(new UnityEngine.GUIContent(label)) { }

        public LabelAttribute(UnityEngine.GUIContent label)
        {
            Label = label;
        }

        public UnityEngine.GUIContent Label { get; private set; }
        public bool HasLabelDefined { get { return Label != null; } }
    }
}
