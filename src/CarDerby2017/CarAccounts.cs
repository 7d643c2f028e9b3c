/*
 * Holds the match's cars as a CarStatus array with one entry per spawn slot, and answers requests
 * from other components about them. On Start it spawns the number of cars that ProgressionManager
 * gives. Outside demo scenes, slot 0 is the player's chosen vehicle and the other slots cycle
 * through reskinned prefabs with armour that depends on the level. The other methods handle death
 * or early-game repositioning of the player's car, respawning dead slots, sharing out AI roles,
 * and choosing targets or free cars by distance or health. Awake must run first, because it caches
 * the ManagerOperations and the probability these methods read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CarDerby2017
{
    public class CarAccounts : MonoBehaviour
    {
        [HideInInspector]
        public ManagerOperations managerOperations;

        /// <summary>
        /// Indexed by UserPrefs.currentVehicle - 1 for the player. Its length also sets how many
        /// reskinned types the enemy cycle uses.
        /// </summary>
        public GameObject[] carPrefabs;
        /// <summary>
        /// AI cars index this from 0 to carPrefabs.Length-1, and in demo scenes from 0 to
        /// cars.Length-1, so it needs enough entries for both.
        /// </summary>
        public GameObject[] carPrefabsReskinned;

        public GameObject fireComplex;
        /// <summary>
        /// Indexed by car slot when spawning and repositioning, so it needs at least as many
        /// entries as cars.
        /// </summary>
        public Transform[] carSpawningTransforms;
        public Transform repositionPoint;
        public CarStatus[] cars;

        /// <summary>
        /// Chance that GetRandomTarget looks for another AI car before the player. Example: an
        /// attack-player probability of 0.3 gives 0.7.
        /// </summary>
        private float probabilityToAssignEnemy;

        private void Awake()
        {
            managerOperations = GetComponent<ManagerOperations>();
            probabilityToAssignEnemy = 1 - GetComponent<ProgressionManager>().GetAttackPlayerProbability();
        }

        private void Start()
        {
            SpawnAllCars();
        }

        public void RepositionPlayerCar()
        {
            for (int i = 0; i < cars.Length; i++)
            {
                // Acts only on the first alive, occupied car driven by the player, then breaks out
                // of the loop.
                if (cars[i].IsAlive() && cars[i].occupied && cars[i].occupyingPersonStatus.isPlayer)
                {
                    if (repositionPoint)
                    {
                        cars[i].carController.transform.rotation = repositionPoint.transform.rotation;
                        cars[i].carController.transform.position = repositionPoint.transform.position;
                    }
                    else
                    {
                        cars[i].carController.transform.rotation = carSpawningTransforms[i].transform.rotation;
                        // Without a repositionPoint, the car goes back to its own spawn slot,
                        // lifted 5 units.
                        cars[i].carController.transform.position = carSpawningTransforms[i].transform.position + new Vector3(0, 5, 0);
                    }

                    // Freezes physics and driving input; RepositionCarHandling restores both one
                    // second later.
                    cars[i].carController.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                    cars[i].carController.gameObject.GetComponent<VehicleControl>().enabled = false;

                    StartCoroutine(RepositionCarHandling(i));

                    break;
                }
            }
        }

        IEnumerator RepositionCarHandling(int i)
        {
            yield return new WaitForSeconds(1f);

            cars[i].carController.gameObject.GetComponent<Rigidbody>().isKinematic = false;
            cars[i].carController.gameObject.GetComponent<VehicleControl>().enabled = true;
        }

        public void RespawnPlayerCar()
        {
            for (int i = 0; i < cars.Length; i++)
            {
                if (!cars[i].IsAlive())
                {
                    // Every dead slot is refilled with the player's vehicle prefab at spawn slot
                    // 0, with the isPlayersCar flag set.
                    cars[i] = new CarStatus(i, SpawnNewCar(carSpawningTransforms[0], UserPrefs.currentVehicle - 1 , true));
                }
            }
        }

        public void EnableFireComplex(Vector3 newPosition)
        {
            if (fireComplex)
            {
                fireComplex.transform.position = newPosition;
                fireComplex.SetActive(true);
                // Invoke looks the method up by name and hides the effect after one second. Each
                // call schedules its own hide.
                Invoke("DisableFireComplex", 1);
            }
        }

        void DisableFireComplex()
        {
            fireComplex.SetActive(false);
        }

        private void SpawnAllCars()
        {
            // Enemy types count down from the last prefab index and wrap. Example: 3 prefabs and 5
            // cars give slots 1 to 4 types 2, 1, 0 and 2. C#'s % keeps -1 negative, so the check
            // below wraps it to maxType-1.
            cars = new CarStatus[ManagerOperations.instance.progressionManager.GetTotalNumOfCars()];
            int maxType = MaxTypeOfCarsForEnemies();
            int t = maxType - 1;

            for (int i = 0; i < cars.Length; i++)
            {
                if (managerOperations.isDemoScene)
                {
                    cars[i] = new CarStatus(i, SpawnNewCar(carSpawningTransforms[i], Random.Range(0, cars.Length), false));
                }
                else
                {
                    if (i == 0)
                    {
                        cars[i] = new CarStatus(i, SpawnNewCar(carSpawningTransforms[i], UserPrefs.currentVehicle - 1, true));
                        // Only the player's car, and only outside demo scenes, gets vehicle
                        // upgrades here and armour below.
                        cars[i].carHealth.CheckForAnyVehicleUpgrades();
                    }
                    else
                    {
                        cars[i] = new CarStatus(i, SpawnNewCar(carSpawningTransforms[i], t, false));
                        t = (t - 1) % maxType;
                        if (t < 0)
                        {
                            t = maxType - 1;
                        }
                    }
                }
            }

            if (!managerOperations.isDemoScene)
            {
                cars[0].carHealth.CheckForAnyArmor();
            }
        }

        private CarController SpawnNewCar(Transform spawnTransform, int carIndexInPrefabs, bool isPlayersCar)
        {
            GameObject tempCar;

            if (isPlayersCar)
            {
                tempCar = Instantiate(carPrefabs[carIndexInPrefabs]);
            }
            else
            {
                tempCar = Instantiate(carPrefabsReskinned[carIndexInPrefabs]);
                // Only AI cars get level-based armour; the player's car instead gets its upgrades
                // in SpawnAllCars.
                handleAiAddOn(tempCar);
            }

            tempCar.transform.position = spawnTransform.position;
            tempCar.transform.rotation = spawnTransform.rotation;

            return tempCar.GetComponent<CarController>();
        }

        private void handleAiAddOn(GameObject car)
        {
            CarHealth carHealth = car.GetComponent<CarHealth>();

                    // Armour tiers: levels below 3 give 0, 3 to 5 give 1, 6 to 9 give 2, 10 to 14
                    // give 3, and 15 or more give 4. Example: level 7 gives 2.
                    if (UserPrefs.currentLevel < 3)
                    {
                        carHealth.SetAIArmor(0);
                    }
                    else if (UserPrefs.currentLevel < 6)
                    {
                        carHealth.SetAIArmor(1);
                    }
                    else if (UserPrefs.currentLevel < 10)
                    {
                        carHealth.SetAIArmor(2);
                    }
                    else if (UserPrefs.currentLevel < 15)
                    {
                        carHealth.SetAIArmor(3);
                    }
                    else
                    {
                        carHealth.SetAIArmor(4);
                    }
        }

        private int MaxTypeOfCarsForEnemies()
        {
            return carPrefabs.Length;
        }

        public void UpdateEnemyCarsAI()
        {
            // Shares out three roles in turn to alive, occupied AI cars: attack the player, roam
            // freely and become the backup target, then attack that roaming car. Example: four
            // cars A to D give A attacking the player, B roaming, C attacking B, and D attacking
            // the player. A roaming car always comes before case 2, so the manager-transform
            // default is never assigned. Without a player, a case 0 car keeps its current mode.
            int currentAIMode = 0;
            Transform backupTarget = transform;

            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i].IsAlive() && cars[i].occupied && !cars[i].occupyingPersonStatus.isPlayer)
                {
                    currentAIMode %= 3;

                    switch (currentAIMode)
                    {
                        case 0:
                            if (managerOperations.personAccounts.player)
                            {
                                cars[i].carController.AssignTarget(managerOperations.personAccounts.player.transform);
                                cars[i].carController.ChangeMode(CarAIMode.AttackMode);
                            }
                            break;
                        case 1:
                            backupTarget = cars[i].carController.transform;
                            cars[i].carController.ChangeMode(CarAIMode.FreePlayMode);
                            break;
                        default:
                            cars[i].carController.AssignTarget(backupTarget);
                            cars[i].carController.ChangeMode(CarAIMode.AttackMode);
                            break;
                    }

                    currentAIMode += 1;
                }
            }
        }

        public void DeclareDead(CarController carControllerScript)
        {
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i].IsThisCar(carControllerScript))
                {
                    // Early in the game (level below 6 and episode below 2), losing the player's
                    // car only repositions it and returns, so neither the car nor its driver is
                    // declared dead.
                    if (cars[i].occupied && cars[i].occupyingPersonStatus.isPlayer && UserPrefs.currentLevel < 6 && UserPrefs.currentEpisode < 2)
                    {
                        if (cars[i].occupyingPersonStatus.isPlayer)
                        {
                            RepositionPlayerCar();

                            return;
                        }
                    }
                }
            }

            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i].IsThisCar(carControllerScript))
                {
                    // Marks the matching slot dead and, when someone is inside, reports that
                    // person dead to PersonAccounts.
                    cars[i].DeclareDead();

                    if (cars[i].occupied)
                    {
                        managerOperations.personAccounts.DeclareDead(cars[i].occupyingPersonStatus);
                    }
                }
            }
        }

        public void DestroyVehicle(CarController carControllerScript)
        {
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i].IsThisCar(carControllerScript))
                {
                    // Destroys the car's object but leaves its CarStatus in the array.
                    Destroy(cars[i].carController.gameObject);
                }
            }
        }

        public Transform GetRandomTarget(CarController carControllerScript)
        {
            // With that probability, returns the first qualifying AI car in array order other than
            // the caller's own car. Otherwise, or when none qualifies, it returns the player, or
            // null when there is no player.
            if (CommonMethods.RandomBool(probabilityToAssignEnemy))
            {
                for (int i = 0; i < cars.Length; i++)
                {
                    if (cars[i].IsAlive() && cars[i].occupied && !cars[i].occupyingPersonStatus.isPlayer && !cars[i].IsThisCar(carControllerScript))
                    {
                        return cars[i].carController.transform;
                    }
                }
            }

            if (managerOperations.personAccounts.player)
            {
                return managerOperations.personAccounts.player.transform;
            }

            return null;
        }

        public CarStatus RequestClosestFreeCar(Vector3 fromWorldPoint)
        {
            bool first = true;
            int idToSend = 0;
            float minDistanceFloat = 0, tempDistanceFloat = 0;

            // Picks the alive, unoccupied car with the smallest squared distance. On a tie the
            // earlier index wins, and null is returned when no car qualifies.
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i].IsAlive() && !cars[i].occupied)
                {
                    if (first)
                    {
                        first = false;
                        idToSend = i;
                        minDistanceFloat = cars[i].GetSquareDistance(fromWorldPoint);
                    }
                    else
                    {
                        tempDistanceFloat = cars[i].GetSquareDistance(fromWorldPoint);
                        if (minDistanceFloat > tempDistanceFloat)
                        {
                            idToSend = i;
                            minDistanceFloat = tempDistanceFloat;
                        }
                    }
                }
            }

            if (first)
            {
                return null;
            }

            return cars[idToSend];
        }

        public CarStatus RequestCarWithMaxHealth(Vector3 fromWorldPoint)
        {
            bool first = true;
            int idToSend = 0;
            float minDistanceFloat = 0, tempDistanceFloat = 0;
            float maxHealth = 0, tempHealth = 0;

            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i].IsAlive() && !cars[i].occupied)
                {
                    if (first)
                    {
                        first = false;
                        idToSend = i;
                        maxHealth = cars[i].carHealth.currHealth;
                        minDistanceFloat = cars[i].GetSquareDistance(fromWorldPoint);
                    }
                    else
                    {
                        tempHealth = cars[i].carHealth.currHealth;
                        tempDistanceFloat = cars[i].GetSquareDistance(fromWorldPoint);
                        // Highest currHealth wins, and equal health goes to the nearer car.
                        // Example: two cars at health 50 with squared distances 100 and 25 give
                        // the second one. Returns null when no alive, unoccupied car exists.
                        if (tempHealth > maxHealth)
                        {
                            idToSend = i;
                            maxHealth = tempHealth;
                            minDistanceFloat = tempDistanceFloat;
                        }
                        else if (tempHealth == maxHealth)
                        {
                            if (minDistanceFloat > tempDistanceFloat)
                            {
                                idToSend = i;
                                maxHealth = tempHealth;
                                minDistanceFloat = tempDistanceFloat;
                            }
                        }
                    }
                }
            }

            if (first)
            {
                return null;
            }

            return cars[idToSend];
        }
    }
}
