/*
 * Keeps a car's health and armour, turns car-to-car collisions and bullet hits into damage, and
 * shows the result on a floating bar for AI cars or on the HUD for the player. OnCollisionEnter
 * scales relative speed by doDamageFactor and a reducer, applies it to the other car's CarHealth,
 * can knock loose nearby parts, and puts this car's controller on a break when its own target hits
 * it. TakeDamage lets armour absorb whole hits until it runs out, then drains health and calls
 * carAccounts.DeclareDead near zero. No non-player car takes damage until the player has been
 * damaged once. Armour comes from SetAIArmor or from purchased upgrades in CheckForAnyArmor;
 * CheckForAnyVehicleUpgrades raises power, the damage factor and brake power.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CarDerby2017
{
    [RequireComponent(typeof(CarController))]
    public class CarHealth : MonoBehaviour {
        public GameObject[] HighEndEffects;

        /// <summary>
        /// 0.1 for a normal car hit, 1 while playerCollisionChecker.collisionTime is positive.
        /// </summary>
        float DamageReducer;

        public Collider WeakPoint1;
        public Collider WeakPoint2;
        
        private CarController carController;

        public float maxHealth;
        public float currHealth;
        public float doDamageFactor;

        /// <summary>
        /// Cached reciprocal of maxHealth, used for health ratios and rescaling.
        /// </summary>
        float invMaxHealth;

        public Canvas healthCanvas;
        public Image healthFillImage;

        public Color fullColor;
        public Color emptyColor;

        public ParticleSystem smoke;
        /// <summary>
        /// A handle on the smoke emission module; setting its rate changes the live particle
        /// system.
        /// </summary>
        ParticleSystem.EmissionModule emissionModule;

        AudioSource collisionSound;

        // For demo purposes :
        bool isDemoScene;
        HUDMenuEventListner eventListenerHUD;

        public bool isPlayer;

        void Awake()
        {
            carController = GetComponent<CarController>();

            // The emission module and, for a player's car, the HUD listener must be cached before
            // SetBarColorSizeAndSmoke uses them just below.
            emissionModule = smoke.emission;

            if(ManagerOperations.instance && ManagerOperations.instance.HUD)
            {
                eventListenerHUD = ManagerOperations.instance.HUD.GetComponent<HUDMenuEventListner>();
            }

            // Must come before SetBarColorSizeAndSmoke so the ratio is 1 and the smoke rate starts
            // at 0. That call also uses carController from the first line.
            ResetHealth();
            SetBarColorSizeAndSmoke();

            // The bar stays hidden until the first damage or a SetMaxHealth call.
            healthCanvas.enabled = false;

            GetCollisionSoundSource();

            if (ManagerOperations.instance)
            {
                isDemoScene = ManagerOperations.instance.isDemoScene;
            }

            if (isDemoScene)
            {
                // Every later use of the canvas in LateUpdate, SetMaxHealth and TakeDamage returns
                // on isDemoScene first.
                Destroy(healthCanvas.gameObject);
            }
        }

        /// <summary>
        /// Takes the first child AudioSource on an object named "Crash". If none is found it stays
        /// null, and TakeDamage tries again on each hit.
        /// </summary>
        void GetCollisionSoundSource()
        {
            AudioSource[] tmpArray = GetComponentsInChildren<AudioSource>();
            for (int i = 0; i < tmpArray.Length; i++)
            {
                if (tmpArray[i].gameObject.name == "Crash")
                {
                    collisionSound = tmpArray[i];
                    break;
                }
            }
        }

        public void SetMaxHealth(float newMaxHealth)
        {
            if (isDemoScene)
                return;

            if (!isPlayer)
            {
                healthCanvas.enabled = true;
            }

            // Keeps the health ratio: 50 of 100 with a new max of 200 becomes 100.
            currHealth = ((currHealth * newMaxHealth) * invMaxHealth);
            maxHealth = newMaxHealth;
            invMaxHealth = 1f / maxHealth;
        }

        public void doExtraDamage(Collision collision)
        {
            Debug.Log(transform.gameObject.name);
            // Extra self-damage with no reducer: a relative speed of 10 with a factor of 2 costs
            // this car 20 on top of the normal exchange.
            var damageDone = collision.relativeVelocity.magnitude;
            MakeDamage(GetComponent<CarHealth>(), damageDone * doDamageFactor );

        }

        void OnCollisionEnter(Collision collision)
        {
            // Reset on every collision so a stale 1 from an earlier hit is not reused.
            DamageReducer = 0.1f;
            if (collision.gameObject.transform.root.gameObject.CompareTag("Car"))
            {
                if (isPlayer)
                {
                    // A player car restarts the shared timer at 10, so its car hits always get
                    // full damage.
                    playerCollisionChecker.collisionTime = 10f;
                }

                if (playerCollisionChecker.collisionTime > 0f)
                {
                    // With a relative speed of 20 and a factor of 1, the other car takes 20 while
                    // the timer runs, otherwise 2.
                    DamageReducer = 1f;
                }

                var damageDone = collision.relativeVelocity.magnitude;
                if (WeakPoint1 && WeakPoint2 && DamageReducer == 1f)
                {
                    // Only the first contact is checked. Striking with one of this car's weak
                    // colliders makes it hurt itself as well.
                    if (collision.contacts[0].thisCollider == WeakPoint1 || collision.contacts[0].thisCollider == WeakPoint2)
                    {
                        doExtraDamage(collision);
                    }
                        
                }
                // The damage goes to the other car's root CarHealth, not to this car.
                MakeDamage(collision.gameObject.transform.root.gameObject.GetComponent<CarHealth>(), damageDone * doDamageFactor * DamageReducer);

                // Only impacts faster than 5 throw sparks or knock parts loose.
                if (damageDone > 5f)
                {
                    CheckForAnyObjectToBreak(collision.contacts[0].point);
                }
                
                // If we are hit by our target, take a break so we can come in any other fighting mode
                // For that, we reduce our speed for a particular amount of time
                if(carController.targetTransform != null && collision.gameObject.transform.root.transform == carController.targetTransform.root)
                {
                    // The break makes AttackMode reverse for two seconds.
                    carController.TakeABreak();
                }  
            }
        }

        public void AddHealth(float healthValue)
        {
            // Not limited to maxHealth here; GetHealthRatio clamps the shown ratio to 1.
            currHealth += healthValue;
            SetBarColorSizeAndSmoke();
        }

        void MakeDamage(CarHealth carHealth, float damage)
        {
            // The root of the struck car may have no CarHealth, so a null is skipped.
            if (carHealth)
            {
                carHealth.TakeDamage(damage);
            }
        }

        /// <summary>
        /// Steps, in order: crash sound for player hits above 5, the player-damaged gate, the demo
        /// exit, bar visibility, then armour or health. Armour takes the whole hit: with 30 armour,
        /// a hit of 40 ends the armour and leaves health untouched.
        /// </summary>
        public void TakeDamage(float damage)
        {
            if (collisionSound)
            {
                if (isPlayer)
                {
                    if (damage > 5.0f)
                    {
                        collisionSound.Play();
                    }
                }
            }
            else
            {
                GetCollisionSoundSource();
            }

            if (isPlayer)
            {
                // Stays true once set, which opens damage for every non-player car.
                ManagerOperations.instance.playerTookDamage = true;
            }
            else
            {
                if (!ManagerOperations.instance.playerTookDamage)
                {
                    return;
                }
            }

            if (isDemoScene)
            {
                return;
            }

            if (healthCanvas)
            {
                if (isPlayer)
                {
                    healthCanvas.gameObject.SetActive(false);
                }
                else
                {
                    healthCanvas.gameObject.SetActive(true);
                }
            }

            // Check for armor 
            if (isArmorEnabled)
            {
                // Armour is floored at 0. At or below 0.1 the guards fly off and CarDamage is
                // switched back on.
                remainingArmor -= damage;
                remainingArmor = Mathf.Max(remainingArmor, 0f);

                if (remainingArmor <= 0.1f)
                {
                    isArmorEnabled = false;
                    RemoveAnyArmorAttached();
                    GetComponent<CarDamage>().enabled = true;
                }

                if(isPlayer)
                {
                    SetHealthAndArmorOnHUD();
                }
                return;
            }
            
            // Health bar visibility is set only after the armour path returns, so armoured cars
            // keep it disabled.
            healthCanvas.enabled = true;
            currHealth -= damage;
            currHealth = Mathf.Max(currHealth, 0f);
            SetBarColorSizeAndSmoke();

            // The 0.1 margin treats small float leftovers as death. DeclareDead runs again on
            // every later hit while health is 0.
            if (currHealth <= 0.1f)
            {
                currHealth = 0f;
                ManagerOperations.instance.carAccounts.DeclareDead(carController);
            }

            PersonController personController = GetComponentInChildren<PersonController>();
            if (personController)
            {
                // The occupant is not told about damage taken while returning to the arena.
                if (carController.carAIMode != CarAIMode.ReturningToArena)
                {
                    personController.OnDamageReceived(currHealth);
                }
            }
        }

        void SetBarColorSizeAndSmoke()
        {
            float barValue = GetHealthRatio();
            if (isPlayer)
            {
                SetHealthAndArmorOnHUD();
            }
            else
            {
                if (healthFillImage)
                {
                    healthFillImage.fillAmount = barValue;
                    // The colour mixes in proportion to the ratio. At 0.25 it is 25% fullColor and
                    // 75% emptyColor, and smoke emits (1 − 0.25)·50 = 37.5.
                    healthFillImage.color = barValue * fullColor + (1f - barValue) * emptyColor;
                }
            }

            emissionModule.rate = new ParticleSystem.MinMaxCurve((1f - barValue) * 50f);
        }

        void LateUpdate()
        {
            if (isDemoScene)
                return;

            if (!isPlayer)
            {
                // Runs after movement each frame so the AI bar faces the main camera.
                healthCanvas.transform.LookAt(Camera.main.transform);
            }
        }

        void ResetHealth()
        {
            currHealth = maxHealth;
            invMaxHealth = 1f / maxHealth;
        }


        public void SetHealthAndArmorOnHUD()
        {
            eventListenerHUD.SetCurrentArmor(GetArmorRatio());
            eventListenerHUD.SetCurrentHealth(GetHealthRatio());
        }

        public float GetHealthRatio()
        {
            // Also writes this component into carController.carHealth, so any ratio query
            // refreshes that link.
            carController.carHealth = this;
            return Mathf.Clamp01(currHealth * invMaxHealth);
        }

        public float GetArmorRatio()
        {
            // A total of 0 is replaced by 100 and kept, so a car with no armour gets ratio 0
            // rather than a division by zero.
            if(totalArmor == 0f)
            {
                totalArmor = 100f;
            }
            return Mathf.Clamp01(remainingArmor / totalArmor);
        }

        public bool IsAlive()
        {
            // Alive means a clamped health ratio above 0; health ending at 0 in TakeDamage gives
            // false.
            if (GetHealthRatio() > 0f)
            {
                return true;
            }

            return false;
        }

        public ParticleSystem sparks;

        public MeshRenderer[] destructableObjects;
        /// <summary>
        /// Sparks move to the contact point and play. Without armour, the first renderer within √5
        /// ≈ 2.24 units that has no BoxCollider is detached, given physics and destroyed after 2 s.
        /// The added BoxCollider marks it as already broken, and only one part breaks per hit.
        /// </summary>
        private void CheckForAnyObjectToBreak(Vector3 collisionPointInWorld)
        {
            // set sparks
            {
                if (sparks)
                {
                    sparks.Clear();
                    sparks.Stop();
                    sparks.transform.position = collisionPointInWorld;
                    sparks.Play();
                }
            }

           

            if (isArmorEnabled)
            {
                return;
            }
            
            for (int i = 0; i < destructableObjects.Length; i++) {
                if (destructableObjects[i] && !destructableObjects[i].GetComponent<BoxCollider>() && Vector3.SqrMagnitude(destructableObjects[i].transform.position - collisionPointInWorld) < 5f)
                {
                    destructableObjects[i].transform.SetParent(null);

                    destructableObjects[i].gameObject.AddComponent<BoxCollider>();
                    destructableObjects[i].gameObject.AddComponent<Rigidbody>();

                    StartCoroutine(DestroyGameObject(destructableObjects[i].gameObject, 2f));
                    break;
                }
            }
        }

        // ARMOR RELATED FUNCTIONALITY

        public GameObject[] guards;

        bool isArmorEnabled;
        float remainingArmor;
        float totalArmor;


        IEnumerator DestroyGameObject(GameObject objectToBeDestroyed, float initialDelay)
        {
            // Waits the delay first so a loosened part can fall before it disappears.
            yield return new WaitForSeconds(initialDelay);

            Destroy(objectToBeDestroyed);
        }

        /// <summary>
        /// Levels 0 to 4 keep one to five guards active and hide the rest; any other level leaves
        /// every guard active. Armour is 10 * (armorLevel + 1), so level 2 gives 30. Requires a
        /// non-empty guards array sharing one parent.
        /// </summary>
        public void SetAIArmor(int armorLevel)
        {
            guards[0].transform.parent.gameObject.SetActive(true);

            int firstGuard;
            switch (armorLevel)
            {
                case 0:
                    // Integer Random.Range excludes its maximum, so this picks guard 0 or 1; the
                    // later Range(3, 5) picks 3 or 4.
                    firstGuard = Random.Range(0, 2);
                    for (int i = 0; i < guards.Length; i++) {
                        if (i != firstGuard)
                        {
                            guards[i].SetActive(false);
                        }
                    }
                    break;
                case 1:
                    firstGuard = Random.Range(0, 2);
                    int secondGuard = 2;
                    for (int i = 0; i < guards.Length; i++) {
                        if (i != firstGuard && i != secondGuard)
                        {
                            guards[i].SetActive(false);
                        }
                    }
                    break;
                case 2:
                    firstGuard = Random.Range(0, 2);
                    secondGuard = 2;
                    int thirdGuard = Random.Range(3, 5);
                    for (int i = 0; i < guards.Length; i++) {
                        if (i != firstGuard && i != secondGuard && i != thirdGuard)
                        {
                            guards[i].SetActive(false);
                        }
                    }
                    break;
                case 3:
                    firstGuard = Random.Range(0, 2);
                    secondGuard = 2;
                    thirdGuard = Random.Range(3, 5);
                    int fourthGuard = 5;
                    for (int i = 0; i < guards.Length; i++) {
                        if (i != firstGuard && i != secondGuard && i != thirdGuard && i != fourthGuard)
                        {
                            guards[i].SetActive(false);
                        }
                    }
                    break;
                case 4:
                    firstGuard = Random.Range(0, 2);
                    secondGuard = 2;
                    thirdGuard = Random.Range(3, 5);
                    fourthGuard = 5;
                    int fifthGuard = 6;
                    for (int i = 0; i < guards.Length; i++) {
                        if (i != firstGuard && i != secondGuard && i != thirdGuard && i != fourthGuard && i != fifthGuard)
                        {
                            guards[i].SetActive(false);
                        }
                    }
                    break;
            }

            // Level −1 gives 0, so armour stays off while the default case leaves every guard
            // shown.
            float newArmor = 10 * (armorLevel + 1);

            if (newArmor > 0f)
            {
                GetComponent<CarDamage>().enabled = false;

                isArmorEnabled = true;
                remainingArmor = newArmor;
                // The shown total is at least 200, so level 2's 30 armour shows as a ratio of
                // 0.15.
                totalArmor = 200f;
                if (newArmor > totalArmor)
                {
                    totalArmor = newArmor;
                }
            }
        }

        /// <summary>
        /// Reads seven upgrade flags per vehicle at (currentVehicle − 1)·7 + i. Guard i adds 20·(i
        /// + 1): guards 0 and 2 give 20 + 60 = 80, shown as 0.4 of 200. The flags are cleared and
        /// saved, so each purchase arms one run.
        /// </summary>
        public void CheckForAnyArmor()
        {
            healthCanvas.gameObject.SetActive(false);

            guards[0].transform.parent.gameObject.SetActive(true);
            int selectedVehicleNumber = UserPrefs.currentVehicle - 1;
            float newArmor = 0;
            for (int i = 0; i < guards.Length; i++)
            {
                if (UserPrefs.unlockedCarUpgrades[(selectedVehicleNumber * 7) + i] == true)
                {
                    guards[i].SetActive(true);
                    newArmor += 20 * (i + 1);
                    UserPrefs.unlockedCarUpgrades[(selectedVehicleNumber * 7) + i] = false;
                }
                else
                {
                    guards[i].SetActive(false);
                }
            }
            if (newArmor > 0f)
            {
                GetComponent<CarDamage>().enabled = false;

                isArmorEnabled = true;
                remainingArmor = newArmor;
                totalArmor = 200f;
                if (newArmor > totalArmor)
                {
                    totalArmor = newArmor;
                }
            }
            UserPrefs.Save();
        }

        /// <summary>
        /// Detaches every guard still shown, gives it a Rigidbody so it drops away, and destroys it
        /// after 0.1 s.
        /// </summary>
        void RemoveAnyArmorAttached()
        {
            for (int i = 0; i < guards.Length; i++)
            {
                if (guards[i].activeInHierarchy)
                {
                    guards[i].transform.SetParent(null);

                    guards[i].gameObject.AddComponent<Rigidbody>();

                    StartCoroutine(DestroyGameObject(guards[i].gameObject, 0.1f));
                }
            }
        }

        /// <summary>
        /// Stored levels minus one of 1, 2 or 3 add 25, 50 or 100 to carPower; scale doDamageFactor
        /// by 1.2, 1.5 or 2 for the brake level; and add 3000, 5000 or 7000 to brakePower for the
        /// handling level. Each call applies them again on top of the current values.
        /// </summary>
        public void CheckForAnyVehicleUpgrades()
        {
            VehicleControl carSettingsVC = GetComponent<VehicleControl>();

            // check for engine upgrades 
            // ( engineCurrentUpgradeLevel = 1 means that player has no upgrade of engine -- ignore this )
            if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].engineCurrentUpgradeLevel - 1 == 1)
            {
                carSettingsVC.carSetting.carPower += 25;
            }
            else if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].engineCurrentUpgradeLevel - 1 == 2)
            {
                carSettingsVC.carSetting.carPower += 50;
            }
            else if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].engineCurrentUpgradeLevel - 1 == 3)
            {
                carSettingsVC.carSetting.carPower += 100;
            }

            // check for brake upgrades 
            if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].brakeCurrentUpgradeLevel - 1 == 1)
            {
                doDamageFactor = 1.2f * doDamageFactor;

            }
            else if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].brakeCurrentUpgradeLevel - 1 == 2)
            {
                doDamageFactor = 1.5f * doDamageFactor;

            }
            else if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].brakeCurrentUpgradeLevel - 1 == 3)
            {
                doDamageFactor = 2f * doDamageFactor;
                
            }
            else
            {
                // do nothing
            }

            // check for handling upgrades 
            if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].handlingCurrentUpgradeLevel - 1 == 1)
            {
                carSettingsVC.carSetting.brakePower += 3000f;
            }
            else if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].handlingCurrentUpgradeLevel - 1 == 2)
            {
                carSettingsVC.carSetting.brakePower += 5000f;
            }
            else if (VehicleManager.vehicleArray[(UserPrefs.currentVehicle - 1)].handlingCurrentUpgradeLevel - 1 == 3)
            {
                carSettingsVC.carSetting.brakePower += 7000f;
            }
            else
            {
                // do nothing
            }
        }
    }
}
