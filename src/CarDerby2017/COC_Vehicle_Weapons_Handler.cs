/*
 * Fires the car's bullets. Each shot copies bulletPrefab to the muzzle's position and rotation,
 * sets its velocity to muzzle.forward times bulletSpeed, and has CommonMethods.instance destroy it
 * after bulletLifetime seconds.
 */
using UnityEngine;

namespace CarDerby2017
{
    public class COC_Vehicle_Weapons_Handler : MonoBehaviour
    {
        public GameObject bulletPrefab;
        public Transform muzzle;
        public float bulletSpeed = 60f;
        public float bulletLifetime = 3f;

        /// <summary>Fires a bullet forward from the muzzle; it is gone after bulletLifetime seconds.</summary>
        public void UseArmedWeapon()
        {
            GameObject bullet = Instantiate(bulletPrefab);
            bullet.transform.position = muzzle.position;
            bullet.transform.rotation = muzzle.rotation;
            bullet.GetComponent<Rigidbody>().velocity = muzzle.forward * bulletSpeed;
            // This needs a CommonMethods in the scene. With the defaults, a bullet travels 60 × 3
            // = 180 before it goes.
            CommonMethods.instance.DestroyGameObjecUsingCoroutine(bullet, bulletLifetime);
        }
    }
}
