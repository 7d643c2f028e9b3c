/*
 * Drives one car in the derby, either by outside input or by its own AI loop, and watches whether
 * it is stuck or has fallen off the map. Awake caches the car's components, sets full brake and
 * handbrake, and starts with VehicleControl disabled. Start reads the manager singletons and
 * starts the fall check. StartAIMovement runs two coroutines. AIMovement turns carAIMode into a
 * destination five times a second and steers toward it through TryMoveTowards and
 * SetVehicleControllerControls. CheckForNewTargetAssign picks attack or free play every five
 * seconds. ReturningToArena is left in this class only when the car reaches its last waypoint.
 */
using UnityEngine;

namespace CarDerby2017
{
    public class CarController : MonoBehaviour
    {
        public enum MoveTypes
        {
            ClockwiseLoop = 0,
            AntiClockwiseLoop = 1,
            Attack = 2
        }

        public MoveTypes defaultRoamingType;
        private EVP.VehicleController vehicleController;
        public float timeToOpenDoor = 1f;
        public float timeToCloseDoor = 1f;
        public ManagerOperations managerOperations;
        public Transform leftDoor;
        public GameObject carMeshStatic;
        public GameObject CarMeshDynamic;
        public Transform driversPos;
        public Transform beforeDoorOpeningPos;
        public Transform afterDoorOpeningPos;
        public float rbDrag;
        public GameObject mainWheelColliders;
        public GameObject dummyWheelColliders;
        [HideInInspector]
        public CarHealth carHealth;
        public VehicleControl VC;
        private COC_Vehicle_Weapons_Handler weaponsHandler;

        public Transform targetTransform;
        public CarAIMode carAIMode;
        /// <summary>
        /// Stuck counter: it creeps toward the throttle while the car is nearly still and goes back
        /// to 0 once it moves.
        /// </summary>
        float angerMeasure;

        [HideInInspector]
        public Rigidbody objectRigidbody;

        bool aiMovement;
        /// <summary>
        /// One enumerator is made in Awake, so Start and Stop act on the same instance. Restarting
        /// it resumes the loop where it paused instead of building a new one.
        /// </summary>
        System.Collections.IEnumerator AIMovementCoRoutine;

        CommonMethods commonMethods;

        public Transform worldReturningToArenaTransform;


        float currentForwardSpeedLimit;
        float currentBackwardSpeedLimit;

        /// <summary>
        /// Squared so IsTargetInSight can compare it directly with GetSquareDistance; a
        /// sightDistance of 30 gives 900.
        /// </summary>
        float sightSquareDistance;

        public Transform frontLeftCorner;
        public Transform backLeftCorner;

        /// <summary>
        /// Read once in Start and handed to RandomBool at each five-second re-roll in
        /// CheckForNewTargetAssign.
        /// </summary>
        float probabilityToAttack;
        /// <summary>
        /// Set for two seconds by TakeABreak. While it is set, AttackMode reverses instead of
        /// chasing.
        /// </summary>
        bool takeABreak;

        void Awake()
        {
            // These lookups must come first, because ResetVehicleControllerControls reads
            // objectRigidbody and VC through CheckIfStuck.
            VC = GetComponent<VehicleControl>();
            carHealth = GetComponent<CarHealth>();
            objectRigidbody = GetComponent<Rigidbody>();

            // Zero steer and throttle with full brake and handbrake. The zero throttle keeps
            // angerMeasure at 0.
            ResetVehicleControllerControls();
            AIMovementCoRoutine = AIMovement();

            // Base drag is kept so the +1.5 added for ReturningToArena can be taken off again at
            // the last waypoint.
            rbDrag = objectRigidbody.drag;

            // VehicleControl starts disabled, with its inputs already set to hold the car.
            VC.enabled = false;
        }

        void Start()
        {
            weaponsHandler = GetComponent<COC_Vehicle_Weapons_Handler>();

            managerOperations = ManagerOperations.instance;
            commonMethods = CommonMethods.instance;

            probabilityToAttack = managerOperations.progressionManager.GetAttackModeProbability();

            activateStaticCarMesh();

            sightSquareDistance = CommonMethods.instance.sightDistance * CommonMethods.instance.sightDistance;

            // Falling is not checked in the demo scene.
            if (!managerOperations.isDemoScene)
            {
                StartCoroutine("CheckIfThisCarFalls");
            }
        }

        public void AssignTarget(Transform target)
        {
            targetTransform = target;
        }

        public void ChangeMode(CarAIMode carMode)
        {
            // Once returning to the arena, outside mode changes are ignored until the waypoint
            // trigger in OnTriggerEnter ends it.
            if (carAIMode == CarAIMode.ReturningToArena)
            {
                return;
            }

            carAIMode = carMode;
        }

        public void ResetVehicleControllerControls()
        {
            SetVehicleControllerControls(0f, 0f, 1f, 1f);
        }

        /// <summary>
        /// Every input goes through the stuck check first. VC.setInputs takes throttle before
        /// steer, unlike this method's order.
        /// </summary>
        public void SetVehicleControllerControls(float steerInput, float throttleInput, float brakeInput, float handbrakeInput)
        {
            CheckIfStuck(throttleInput);

            VC.setInputs(throttleInput, steerInput, brakeInput, handbrakeInput);
        }

        void CheckIfStuck(float throttleValue)
        {
            // A squared speed under 1 means slower than 1 unit per second. With the 0.01 step and
            // full throttle, reaching 0.99 takes 99 calls, about 20 s at AIMovement's 0.2 s rate.
            // Full reverse counts too, through Abs.
            if (objectRigidbody.velocity.sqrMagnitude < 1f)
            {
                angerMeasure = Mathf.MoveTowards(angerMeasure, throttleValue, 0.01f);
                if (Mathf.Abs(angerMeasure) >= 0.99f)
                {
                    RespawnPlayerButton();
                    angerMeasure = 0f;
                }
            }
            else
            {
                angerMeasure = 0f;
            }
        }

        /// <summary>
        /// Acts only when a PersonController is among the children. A player car gets the HUD
        /// respawn button; any other car gets a large torque about its forward axis to roll it.
        /// </summary>
        public void RespawnPlayerButton()
        {
            if (GetComponentInChildren<PersonController>())
            {
                if (GetComponentInChildren<PersonController>().isPlayer)
                {
                    managerOperations.HUD.GetComponent<HUDMenuEventListner>().ShowRespawnButton();
                }
                else
                {
                    objectRigidbody.AddTorque(transform.forward * 50000000f);
                    print("Adding torque to enemy car");
                }
            }
        }

        public void OpenDoor()
        {
            StartCoroutine(DoorServant(2.0f, Vector3.zero,
                new Vector3(0, 60f, 0)));
        }

        public void CloseDoor()
        {
            StartCoroutine(DoorServant(2.0f, new Vector3(0, 60f, 0),
                         Vector3.zero));
        }

        /// <summary>
        /// Lerps the door's local Euler angles over 1/speed seconds, so speed 2 takes about 0.5 s.
        /// The last sample inside the loop is below 1, so the end rotation is set after the loop.
        /// </summary>
        System.Collections.IEnumerator DoorServant(float speed, Vector3 startLocalRotation, Vector3 endLocalRotation)
        {
            leftDoor.localEulerAngles = startLocalRotation;

            float t = 0f;
            while (t < 1f)
            {
                leftDoor.localEulerAngles = Vector3.Lerp(startLocalRotation, endLocalRotation, t);

                yield return null;

                // t grows only after the yield, so the first frame shows exactly the start
                // rotation.
                t += Time.deltaTime * speed;
            }

            leftDoor.localEulerAngles = endLocalRotation;
        }

        public void StartAIMovement()
        {
            // The flag stops a second call from starting both coroutines twice.
            if (aiMovement == false)
            {
                // A car spawned outside the arena boundaries first drives to the first waypoint,
                // with 1.5 extra drag.
                if (ManagerOperations.instance.spawningOutsideMainArena && !CommonMethods.instance.IsWithInTheBoundries(transform.position))
                {
                    carAIMode = CarAIMode.ReturningToArena;
                    worldReturningToArenaTransform = ManagerOperations.instance.carWaypoints.GetFirstWaypoint();
                    objectRigidbody.drag = rbDrag + 1.5f;
                }

                StartCoroutine(AIMovementCoRoutine);
                // Started by name so StopAIMovement can stop it by the same string.
                StartCoroutine("CheckForNewTargetAssign");
                aiMovement = true;
            }
        }

        public void StopAIMovement()
        {
            if (aiMovement == true)
            {
                StopCoroutine(AIMovementCoRoutine);
                StopCoroutine("CheckForNewTargetAssign");
                aiMovement = false;
            }
        }

        System.Collections.IEnumerator AIMovement()
        {
            while (true)
            {
                // AttackMode chases the target only if it is in sight and this car is inside the
                // boundaries; otherwise it roams with NextLocation(false). FreePlayMode roams with
                // NextLocation(true). Any other mode sets no inputs, so the last ones stay.
                switch (carAIMode)
                {
                    case CarAIMode.AttackMode:
                        {
                            if (IsTargetInSight() && commonMethods.IsWithInTheBoundries(transform.position))
                            {
                                if (takeABreak)
                                {
                                    // Full reverse, straight, no brakes, for the rest of the
                                    // two-second break.
                                    SetVehicleControllerControls(0f, -1f, 0f, 0f);
                                }
                                else
                                {
                                    TryMoveTowards(targetTransform.position);
                                }
                            }
                            else
                            {
                                TryMoveTowards(commonMethods.NextLocation(false, transform));
                            }
                        }
                        break;
                    case CarAIMode.FreePlayMode:
                        {
                            TryMoveTowards(commonMethods.NextLocation(true, transform));
                        }
                        break;
                    case CarAIMode.ReturningToArena:
                        {
                            TryMoveTowards(worldReturningToArenaTransform.position);
                        }
                        break;
                }

                // Inputs are chosen five times a second and stay in force between passes.
                yield return new WaitForSeconds(0.2f);
            }
        }

        void TryMoveTowards(Vector3 targetPos)
        {
            // If the target sits exactly at the car, the direction is zero, so f is 0 and the car
            // reverses with no steer.
            Vector3 relativePlayerPosition = (targetPos - transform.position);
            relativePlayerPosition = relativePlayerPosition.normalized;

            float steerInput = 0f;
            float throttleInput = 0f;
            float brakeInput = 0f;
            float handBrakeInput = 0f;

            steerInput = Vector3.Dot(transform.right.normalized, relativePlayerPosition);

            // For a flat target, the dot product is the sine of the heading error, and Asin·2/π
            // makes it linear in angle. At 45° right: 0.707 becomes 0.5, then doubles to 1 (full
            // lock). At 20°: 0.222 becomes 0.444.
            steerInput = Mathf.Asin(steerInput) * 2 / Mathf.PI;

            float f = Vector3.Dot(transform.forward.normalized, relativePlayerPosition);
            if (f > 0)
            {
                throttleInput = 1f;

                // 0.8 is about 37° off dead ahead. Inside that cone in AttackMode,
                // RandomBool(0.5f) decides whether to fire.
                if (f > 0.8f)
                {
                    if (carAIMode == CarAIMode.AttackMode && CommonMethods.RandomBool(0.5f))
                    {
                        weaponsHandler.UseArmedWeapon();
                    }
                }
            }
            else
            {
                throttleInput = -1f;
                // With the target behind, the car reverses and mirrors the steer, because
                // reversing swings the nose the other way.
                steerInput = -steerInput;
            }


            steerInput = Mathf.Clamp(steerInput * 2f, -1f, 1f);

            SetVehicleControllerControls(steerInput, throttleInput, brakeInput, handBrakeInput);
        }

        /// <summary>
        /// A bullet costs a player car 4 plus 1, so 5 damage, and any other car 1. The trigger
        /// handling after it runs only while the AI is active.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Bullet"))
            {
                if (GetComponentInChildren<PersonController>() && GetComponentInChildren<PersonController>().isPlayer)
                {
                    carHealth.TakeDamage(4);
                }

                carHealth.TakeDamage(1);
            }

            if (aiMovement)
            {
                if (other.gameObject.CompareTag("PhaseStartCollider"))
                {
                    // Entering this trigger starts the return from any mode, including AttackMode.
                    carAIMode = CarAIMode.ReturningToArena;
                    worldReturningToArenaTransform = ManagerOperations.instance.carWaypoints.GetFirstWaypoint();
                    objectRigidbody.drag = rbDrag + 1.5f;
                }

                // Waypoint detection
                else if (other.gameObject.CompareTag("CarWaypoint"))
                {
                    // Only the waypoint being sought moves the route on; passing any other
                    // waypoint does nothing.
                    if (worldReturningToArenaTransform == other.transform)
                    {
                        // set next waypoint if there is any, else return back to normal mode.
                        worldReturningToArenaTransform = ManagerOperations.instance.carWaypoints.GetNextWaypoint(other.gameObject.transform);
                        if (worldReturningToArenaTransform == null)
                        {
                            carAIMode = CarAIMode.FreePlayMode;
                            objectRigidbody.drag = rbDrag;
                        }
                    }
                }
            }
        }

        bool IsTargetInSight()
        {
            if (targetTransform == null)
            {
                return false;
            }

            if (commonMethods.GetSquareDistance(transform.position, targetTransform.position) < sightSquareDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first decision comes five seconds after start. AttackMode needs a player present,
        /// the RandomBool roll to pass, and a non-null random target. If the player is still in the
        /// spawning area (x below spawningArenaMaxX), free play is forced; continue just goes back
        /// to the wait.
        /// </summary>
        public System.Collections.IEnumerator CheckForNewTargetAssign()
        {
            while (true)
            {
                yield return new WaitForSeconds(5f);
                if(carAIMode != CarAIMode.ReturningToArena)
                {
                    if (CommonMethods.RandomBool(probabilityToAttack))
                    {
                        if (managerOperations.personAccounts.player)
                        {
                            if (managerOperations.spawningOutsideMainArena)
                            {
                                if (managerOperations.personAccounts.player.transform.position.x < managerOperations.spawningArenaMaxX)
                                {
                                    carAIMode = CarAIMode.FreePlayMode;
                                    continue;
                                }
                            }

                            carAIMode = CarAIMode.AttackMode;

                            targetTransform = managerOperations.carAccounts.GetRandomTarget(this);
                            if (targetTransform == null)
                            {
                                carAIMode = CarAIMode.FreePlayMode;
                            }
                        }
                        else
                        {
                            carAIMode = CarAIMode.FreePlayMode;
                        }
                    }
                    else
                    {
                        carAIMode = CarAIMode.FreePlayMode;
                    }
                }
            }
        }

        /// <summary>
        /// A second call inside the window queues another reset, but the first one still clears the
        /// flag two seconds after it was made.
        /// </summary>
        public void TakeABreak()
        {
            takeABreak = true;
            Invoke("TakeABreakSetFalse", 2f);
        }

        void TakeABreakSetFalse()
        {
            takeABreak = false;
        }

        public void activateStaticCarMesh()
        {
        }

        public void deactiveStaticCarMesh()
        {
        }

        /// <summary>
        /// Samples height ten times a second and calls DeclareDead while the car stays below
        /// minHeight.
        /// </summary>
        System.Collections.IEnumerator CheckIfThisCarFalls()
        {
            float minHeight = CommonMethods.instance.minHeight;

            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                if (transform.position.y < minHeight)
                {
                    managerOperations.carAccounts.DeclareDead(this);
                }
            }
        }
    }
}
