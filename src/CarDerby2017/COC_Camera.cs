using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// The clash-of-cars view's camera: behind and above the car it is handed, looking at it.
    /// </summary>
    public class COC_Camera : MonoBehaviour
    {
        public Transform targetToFollow;
        public Rigidbody targetRigidbody;
        public float distance = 12f;
        public float height = 6f;

        void LateUpdate()
        {
            if (!targetToFollow)
            {
                return;
            }
            transform.position = targetToFollow.position - targetToFollow.forward * distance + Vector3.up * height;
            transform.LookAt(targetToFollow);
        }
    }
}
