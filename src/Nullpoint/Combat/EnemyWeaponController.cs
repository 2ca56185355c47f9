/*
 * An enemy weapon controller that adds nothing to WeaponController.
 */
namespace RENNOTIA.Nullpoint.Combat {

    public class EnemyWeaponController : WeaponController {

    }

}
