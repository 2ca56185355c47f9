/*
 * Declares dying with damage data and reviving for destructible objects.
 */
#region INCLUDES
#endregion

#region NAMESPACE
namespace RENNOTIA.Nullpoint 
{
    public interface IDestructable
    {
        void Die(Data.DamageData damageData);

        void Revive();
    }
}
#endregion
