/*
 * Declares a delegate that maps one input string to an output string for localization filtering.
 */
#region INCLUDES

using UnityEngine;
#endregion

#region NAMESPACE
namespace RENNOTIA.Localization
{
    public delegate string LocalizationFilter(string input);
}
#endregion
