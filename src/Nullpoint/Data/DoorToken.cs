/*
 * Empty asset type; instances carry no data beyond their identity and name.
 */
using UnityEngine;
namespace RENNOTIA.Nullpoint.Data {
    public class DoorToken : ScriptableObject {
    }
}
