using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// A second camera kept above the round's player.
    /// </summary>
    public class CameraObject : MonoBehaviour
    {
        public static CameraObject instance;

        public Vector3 offset = new Vector3(0, 25, 0);
        Transform target;

        void Awake()
        {
            instance = this;
        }

        /// <summary>Keeps the camera's target, or takes the player when it has none.</summary>
        public void Init()
        {
            if (!target)
            {
                InitPlayer();
            }
        }

        public void InitPlayer()
        {
            PersonController player = ManagerOperations.instance.personAccounts.player;
            target = player ? player.transform : null;
        }

        void LateUpdate()
        {
            if (target)
            {
                transform.position = target.position + offset;
                transform.LookAt(target);
            }
        }
    }
}
