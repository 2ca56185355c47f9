// Stand-in for Energy Bar Toolkit's EnergyBar: a HUD bar's value (nothing drawn).
using UnityEngine;

/// <summary>
/// valueCurrent runs from valueMin to valueMax; ValueF is the same value as a fraction of that range.
/// </summary>
public class EnergyBar : MonoBehaviour
{
	public int valueCurrent = 50;
	public int valueMin = 0;
	public int valueMax = 100;

	public float ValueF
	{
		get { return (valueCurrent - valueMin) / (float)(valueMax - valueMin); }
		set { valueCurrent = valueMin + Mathf.RoundToInt(value * (valueMax - valueMin)); }
	}
}
