/*
 * Positions and aims the scene camera every LateUpdate according to cameraType: it trails a target
 * from behind (with car or person settings), orbits centerPositionForRoundView, or looks at a
 * fixed point when Idle. ChangeCameraType sets the target and its Rigidbody. When CommonMethods
 * reports the clash-of-cars view, it hands car following to the COC_Camera object and turns this
 * Camera off. In demo scenes, Start runs a coroutine that every five seconds randomly picks either
 * the round view or following a random car. StartFieldView and StartCarView only reshape the round
 * view and never leave Idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CarDerby2017
{
    public class CameraController : MonoBehaviour
    {
        /// <summary>
        /// Two copies are spawned by StartFireworkSpells and each is destroyed after 5 seconds
        /// through CommonMethods.
        /// </summary>
        public GameObject spellFantasyPrefab;

        public Transform targetToFollow;
        public Rigidbody targetRigidBody;

        /// <summary>
        /// Orbit centre for GivingRoundView. It is set by StartFieldView, StartCarView, and by
        /// ChangeCameraType when it switches to the round view.
        /// </summary>
        public Vector3 centerPositionForRoundView;

        public CameraValues cameraValuesForCar;
        public CameraValues cameraValuesForPerson;
        public CameraValues cameraValuesForRoundView;
        public CameraValues cameraValuesFromPersonToCar;

        /// <summary>
        /// Seeded with the manager's position in CameraStart, then overwritten every frame by
        /// UpdateCamera or RotateCamera.
        /// </summary>
        private Vector3 currentLookAtPos;
        /// <summary>
        /// Copy of the CommonMethods flag taken at the last ChangeCameraType call. LateUpdate reads
        /// it to leave FollowCar positioning to the separate camera.
        /// </summary>
        private bool isClashOfCarsView;
        public COC_Camera ClashOfCarsViewCamera;

        public CameraType cameraType = CameraType.FollowPerson;

        private void Start()
        {
            // The instance is null-checked first, so a scene without ManagerOperations starts no
            // demo behaviour.
            if (ManagerOperations.instance && ManagerOperations.instance.isDemoScene)
            {
                // StartCoroutine runs the coroutine only up to its first wait, so StartFieldView
                // below has already set the orbit centre before the coroutine switches views.
                StartCoroutine(DemoModeRandomCamera());
                StartFieldView();
            }
        }

        // Method to call when game starts
        public void CameraStart()
        {
            // Fireworks play only on even levels: level 4 gets them, level 3 does not.
            if (UserPrefs.currentLevel % 2 == 0)
            {
                StartFireworkSpells();
            }

            currentLookAtPos = ManagerOperations.instance.gameObject.transform.position;
        }

        private IEnumerator FromSecondCarToFirstCar()
        {
            // Idle keeps StartFieldView and StartCarView from switching views, and LateUpdate is
            // off while this coroutine alone places and turns the camera.
            cameraType = CameraType.Idle;
            enabled = false;

            Transform originalCarTransform = ManagerOperations.instance.carAccounts.carSpawningTransforms[1];
            // Starts 30 units behind and 5 units above spawn slot 1, facing the same way as that
            // slot.
            transform.position = originalCarTransform.position - 30 * originalCarTransform.forward + 5 * originalCarTransform.up;
            transform.rotation = originalCarTransform.rotation;

            Vector3 initialPos = transform.position;
            Vector3 initialRot = transform.eulerAngles;

            Transform playerCarTransform = ManagerOperations.instance.carAccounts.carSpawningTransforms[0];
            Vector3 finalPos = playerCarTransform.position - 30 * playerCarTransform.forward + 5 * playerCarTransform.up;
            Vector3 finalRot = playerCarTransform.eulerAngles;

            yield return new WaitForSeconds(1);

            float t = 0;
            // t grows by frame time, so the move to slot 0 takes about one second. Vector3.Lerp
            // clamps a last t above 1 to the end value.
            while (t < 1f)
            {
                t += Time.deltaTime;
                transform.position = Vector3.Lerp(initialPos, finalPos, t);
                transform.eulerAngles = Vector3.Lerp(initialRot, finalRot, t);
                yield return null;
            }
            // cameraType is still Idle here, so the re-enabled LateUpdate only turns the camera
            // toward the fixed Idle point until something sets another type.
            enabled = true;
        }

        private IEnumerator DemoModeRandomCamera()
        {
            yield return new WaitForSeconds(5);

            // Sets car 1's transform and Rigidbody as the follow target, then the round view
            // overrides the type straight away. The orbit keeps the centre that StartFieldView
            // gave it.
            ChangeCameraType(CameraType.FollowCar, ManagerOperations.instance.carAccounts.cars[1].carController.transform);

            cameraType = CameraType.GivingRoundView;

            while (true)
            {
                // Each five-second turn is a coin flip between orbiting and following a car.
                if (CommonMethods.RandomBool(0.5f))
                {
                    cameraType = CameraType.GivingRoundView;
                }
                else
                {
                    // Random.Range with int bounds excludes the upper bound, so the chosen index
                    // runs from 1 to Length-1 and car 0 is never followed.
                    targetToFollow = ManagerOperations.instance.carAccounts.cars[Random.Range(1, ManagerOperations.instance.carAccounts.cars.Length)].carController.transform;
                    targetRigidBody = targetToFollow.GetComponent<Rigidbody>();
                    cameraType = CameraType.FollowCar;
                }

                yield return new WaitForSeconds(5);
            }
        }

        private void StartFieldView()
        {
            centerPositionForRoundView = ManagerOperations.instance.transform.position;

            // Wide orbit around the manager: radius 110, camera 20 above, aiming 5 above the
            // centre.
            cameraValuesForRoundView.camDistanceFromTarget = 110;
            cameraValuesForRoundView.camHeightAboveTarget = 20;
            cameraValuesForRoundView.lookAtPointHeightAboveTarget = 5;

            if (cameraType != CameraType.Idle)
            {
                cameraType = CameraType.GivingRoundView;
            }
        }

        /// <summary>
        /// Places the two effects 3 units ahead of car 1 and 2 units to either side of it.
        /// </summary>
        private void StartFireworkSpells()
        {
            Transform targetToDemarcate = ManagerOperations.instance.carAccounts.cars[1].carController.transform;
            GameObject spell1 = Instantiate(spellFantasyPrefab);
            GameObject spell2 = Instantiate(spellFantasyPrefab);

            spell1.transform.position = targetToDemarcate.position + targetToDemarcate.forward * 3 + targetToDemarcate.right * 2;
            spell2.transform.position = targetToDemarcate.position + targetToDemarcate.forward * 3 - targetToDemarcate.right * 2;

            CommonMethods.instance.DestroyGameObjecUsingCoroutine(spell1, 5);
            CommonMethods.instance.DestroyGameObjecUsingCoroutine(spell2, 5);
        }

        private void StartCarView()
        {
            StartFireworkSpells();

            Transform targetToDemarcate = ManagerOperations.instance.carAccounts.cars[1].carController.transform;

            centerPositionForRoundView = targetToDemarcate.position;

            // Tight orbit of radius 8 around car 1's position at the moment of the call.
            cameraValuesForRoundView.camDistanceFromTarget = 8;
            cameraValuesForRoundView.camHeightAboveTarget = 3;
            cameraValuesForRoundView.lookAtPointHeightAboveTarget = 1;

            if (cameraType != CameraType.Idle)
            {
                cameraType = CameraType.GivingRoundView;
            }
        }

        public void ChangeCameraType(CameraType newCameraType, Transform targetTransform)
        {
            cameraType = newCameraType;
            targetToFollow = targetTransform;
            // targetTransform must not be null, because GetComponent is called on it.
            targetRigidBody = targetToFollow.GetComponent<Rigidbody>();

            if (newCameraType == CameraType.GivingRoundView)
            {
                centerPositionForRoundView = targetTransform.position;
            }

            isClashOfCarsView = CommonMethods.instance.isClashOfCarsView;

            if (CommonMethods.instance.isClashOfCarsView)
            {
                if (newCameraType == CameraType.FollowCar)
                {
                    // In the clash view the other camera does the following; this Camera is
                    // switched off and its rotation reset.
                    transform.rotation = Quaternion.identity;
                    ClashOfCarsViewCamera.targetToFollow = targetTransform;
                    ClashOfCarsViewCamera.targetRigidbody = targetRigidBody;
                    ClashOfCarsViewCamera.gameObject.SetActive(true);
                    GetComponent<Camera>().enabled = false;
                }
                else
                {
                    ClashOfCarsViewCamera.gameObject.SetActive(false);
                    // Starts the main camera halfway between the other camera and the target, so
                    // its damped Lerp moves in from there.
                    transform.position = 0.5f * (ClashOfCarsViewCamera.transform.position + targetToFollow.transform.position);
                    GetComponent<Camera>().enabled = true;
                }
            }
        }

        private void LateUpdate()
        {
            switch (cameraType)
            {
                case CameraType.FollowCar:
                    // Skipped in the clash view because COC_Camera is moving instead.
                    if (!isClashOfCarsView)
                    {
                        UpdateCamera(cameraValuesForCar);
                    }
                    break;
                case CameraType.FollowPerson:
                    UpdateCamera(cameraValuesForPerson);
                    break;
                case CameraType.GivingRoundView:
                    RotateCamera(cameraValuesForRoundView);
                    break;
                case CameraType.Idle:
                    transform.LookAt(new Vector3(100, 5, 100));
                    break;
            }
        }

        private void UpdateCamera(CameraValues cameraValues)
        {
            if (targetToFollow == null)
            {
                return;
            }

            // Flattens forward to the XZ plane and scales it to the distance, then sets y to minus
            // the height and negates the whole vector, giving a point behind and above the target.
            // Example: forward (0,0,1), distance 6, height 2 gives (0,0,6), then (0,-2,6), then
            // (0,2,-6).
            Vector3 newTargetPos = targetToFollow.forward;

            newTargetPos.y = 0;
            newTargetPos.Normalize();
            newTargetPos *= cameraValues.camDistanceFromTarget;
            newTargetPos.y = - cameraValues.camHeightAboveTarget;
            newTargetPos *= -1;

            // Reversing speed above 5 pulls the camera up and back. Example: reversing at 15 gives
            // (15-5)*0.2 = 2, so the camera rises 2 units, moves 6 units further back, and the
            // look point drops by 2. targetRigidBody must be set whenever a target is set.
            float reverseSpeedOffset = Vector3.Dot(targetRigidBody.velocity, -targetToFollow.forward);
            reverseSpeedOffset = Mathf.Max(0, reverseSpeedOffset - 5);
            reverseSpeedOffset = 0.2f * reverseSpeedOffset;

            newTargetPos.y += reverseSpeedOffset;
            newTargetPos += -targetToFollow.forward * reverseSpeedOffset * 3;
            newTargetPos = targetToFollow.position + newTargetPos;

            // Moves only part of the way each frame; a larger damping closes the gap faster, and
            // Lerp clamps once deltaTime*damping reaches 1.
            transform.position = Vector3.Lerp(transform.position, newTargetPos, Time.deltaTime * cameraValues.damping);

            currentLookAtPos = targetToFollow.position + new Vector3(0, cameraValues.lookAtPointHeightAboveTarget - reverseSpeedOffset, 0);
            transform.LookAt(currentLookAtPos);
        }

        private void RotateCamera(CameraValues cameraValues)
        {
            // Aims at a point 10 degrees further round the circle from the camera's current angle.
            // Chasing that point with a damped Lerp each frame makes the camera orbit
            // continuously. The radius always comes from cameraValuesForRoundView.
            Vector3 newTargetPos = centerPositionForRoundView + NextLocation(true, cameraValuesForRoundView) + new Vector3(0, cameraValues.camHeightAboveTarget, 0);

            transform.position = Vector3.Lerp(transform.position, newTargetPos, Time.deltaTime * cameraValues.damping);

            currentLookAtPos = centerPositionForRoundView + new Vector3(0, cameraValues.lookAtPointHeightAboveTarget, 0);
            transform.LookAt(currentLookAtPos);
        }

        private Vector3 NextLocation(bool isClockwise, CameraValues cameraValues)
        {
            float currentAngle = AngleFromCenter(centerPositionForRoundView);
            float radius = cameraValues.camDistanceFromTarget;
            Vector3 changePos;

            if (isClockwise)
            {
                // Taking 10 degrees off the current angle moves the target point one way round the
                // circle; the else branch adds 10 to go the other way.
                currentAngle -= 10;
                currentAngle = DegreeToRadian(currentAngle);
                changePos = radius * new Vector3(Mathf.Cos(currentAngle), 0, Mathf.Sin(currentAngle));
            }
            else
            {
                currentAngle += 10;
                currentAngle = DegreeToRadian(currentAngle);
                changePos = radius * new Vector3(Mathf.Cos(currentAngle), 0, Mathf.Sin(currentAngle));
            }

            return changePos;
        }

        private float DegreeToRadian(float degreeAngle)
        {
            // Example: 180 degrees gives PI radians.
            return degreeAngle * Mathf.PI / 180;
        }

        private float AngleFromCenter(Vector3 centerPos)
        {
            // Returns the angle in degrees from +X in the XZ plane, in the range 0 to 360, using
            // the same cos/sin convention as NextLocation. Example: an offset of (0,0,-1) gives
            // Vector2.Angle 90, and since z is negative the result is 270.
            var dir = transform.position - centerPos;
            var angle = Vector2.Angle(new Vector2(1, 0), new Vector2(dir.x, dir.z));

            if (dir.z < 0)
                return (360 - angle);

            return angle;
        }
    }
}
