using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// Counts the player's collision window down to 0; one is placed in the arena.
    /// </summary>
    public class playerCollisionChecker : MonoBehaviour
    {
        public static float collisionTime;

        void Update()
        {
            collisionTime = Mathf.Max(0f, collisionTime - Time.deltaTime);
        }
    }
}
