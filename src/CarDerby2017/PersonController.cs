using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// A person of the round. personMode is 0 on foot and 1 in a car. An opponent gets into the
    /// nearest free car as it starts; the player gets in from the HUD.
    /// </summary>
    public class PersonController : MonoBehaviour
    {
        public bool isPlayer;
        public int personMode;

        void Start()
        {
            if (!isPlayer)
            {
                CheckForNearestCarAndEnterit();
            }
        }

        /// <summary>
        /// Takes the closest free car, sits in its driver's seat and drives it: the AI for an
        /// opponent, the touch controls and the camera for the player.
        /// </summary>
        public void CheckForNearestCarAndEnterit()
        {
            ManagerOperations managerOperations = ManagerOperations.instance;
            CarStatus car = managerOperations.carAccounts.RequestClosestFreeCar(transform.position);
            if (car == null)
            {
                return;
            }

            car.occupied = true;
            car.occupyingPersonStatus = this;
            car.carHealth.isPlayer = isPlayer;
            transform.SetParent(car.carController.driversPos);
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            personMode = 1;

            car.carController.VC.enabled = true;
            if (isPlayer)
            {
                managerOperations.CNCControls.SetActive(true);
                managerOperations.personAccounts.cameraController.ChangeCameraType(CameraType.FollowCar, car.carController.transform);
            }
            else
            {
                car.carController.StartAIMovement();
            }
        }

        public void OnDamageReceived(float health)
        {
            if (health <= 0f)
            {
                personMode = 0;
            }
        }
    }
}
