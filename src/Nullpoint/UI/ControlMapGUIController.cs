/*
 * Menu GUI controller with no members of its own beyond MenuGUIController.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
	public class ControlMapGUIController : MenuGUIController
	{
	}
}
