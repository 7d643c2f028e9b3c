/*
 * Runs an arena round from its manager object. Awake publishes the static instance and fetches
 * CarAccounts, PersonAccounts and ProgressionManager from the same object. Start begins spawning
 * persons and starts the main camera's CameraController. LevelFail and LevelComplete end the round
 * by changing the GameManager state, and LevelComplete first unlocks the next level of the current
 * episode.
 */
using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// The arena's manager object, beside CarAccounts, PersonAccounts and ProgressionManager. It
    /// starts the round and ends it.
    /// </summary>
    public class ManagerOperations : MonoBehaviour
    {
        public static ManagerOperations instance;

        public bool isDemoScene;
        [HideInInspector]
        public CarAccounts carAccounts;
        [HideInInspector]
        public PersonAccounts personAccounts;
        [HideInInspector]
        public ProgressionManager progressionManager;
        public CarWaypoints carWaypoints;

        public bool spawningOutsideMainArena;
        public Collider spawningArea;
        public float spawningArenaMaxX;

        public GameObject HUD;
        public GameObject CNCControls;

        [HideInInspector]
        public bool gamePaused;
        [HideInInspector]
        public bool playerTookDamage;

        void Awake()
        {
            instance = this;
            // These components must sit on the same object, as Game.BuildArena places them.
            carAccounts = GetComponent<CarAccounts>();
            personAccounts = GetComponent<PersonAccounts>();
            progressionManager = GetComponent<ProgressionManager>();
        }

        // Runs after CarAccounts has spawned the cars.
        void Start()
        {
            personAccounts.StartSpawningPersons();
            // The main camera must carry a CameraController.
            Camera.main.GetComponent<CameraController>().CameraStart();
        }

        public void LevelFail()
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.CRASHED);
        }

        public void LevelComplete()
        {
            // currentEpisode counts from 1, so episode 1 uses array slot 0.
            int episode = UserPrefs.currentEpisode - 1;
            // The unlocked count never goes down and is capped at 20. Finishing level 5 with 3
            // unlocked gives 6, while finishing level 20 leaves 20.
            UserPrefs.unlockLevelsArrays[episode] = Mathf.Max(UserPrefs.unlockLevelsArrays[episode], Mathf.Min(UserPrefs.currentLevel + 1, 20));
            // Progress is saved before the state change ends the round.
            UserPrefs.Save();
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.LEVELCOMPLETE);
        }
    }
}
