// Stand-in for the HWR Weapon System's WeaponController: launches one of its weapon launchers by index.
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    public GameObject[] WeaponLists;   // launcher objects, set by the host

    // Sends "Shoot" to the launcher at index (its components decide what a shot is).
    public void LaunchWeapon(int index)
    {
        if (WeaponLists != null && index >= 0 && index < WeaponLists.Length && WeaponLists[index] != null)
            WeaponLists[index].SendMessage("Shoot", null, SendMessageOptions.DontRequireReceiver);
    }
}
