namespace RENNOTIA.Nullpoint.Items
{
	/// <summary>
	/// ConsumableItem implementation for representing moments of SpecialEquipment
	/// </summary>
	public class EnergyItem : ConsumableItem
	{
	}
}
