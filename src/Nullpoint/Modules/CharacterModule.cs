/*
 * Declares two-valued enums for layer kind and character gender.
 */
#region INCLUDES
using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint.Modules 
{ 
    public enum LayerType { Fire, Pose }

    public enum GenderType { Male, Female }
}
#endregion
