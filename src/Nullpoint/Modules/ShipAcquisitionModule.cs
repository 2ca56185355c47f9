/*
 * Both acquisition hooks are overridden with empty bodies, so acquiring triggers nothing here.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    public class ShipAcquisitionModule : AcquisitionModule
    {
        protected override void InternalAcquire(bool fromDeserialization)
        {
        }

        protected override void InternalAcquireInProgress()
        {
        }
    }
}
