/*
 * Adds no members to SpecialItem; all its behavior is inherited.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Items
{
	public class ComplexItemSubItem : SpecialItem
	{
	}
}
