/*
 * Spawns the player and enemy persons from prefabs at spawn points, keeps them in the player field
 * and enemies array, and decides on respawn, level fail or level complete as persons leave play.
 * StartSpawningPersons must run first: it caches the main camera's CameraController, which later
 * methods use, and starts SpawnAllPersons, which loads the respawn allowance. RespawnPerson and
 * DeclareDead are the entry points for persons leaving play. They refill enemy slots, spend
 * respawns, or schedule LevelFail or LevelComplete on ManagerOperations.instance one second later,
 * switching the camera along the way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace CarDerby2017
{

	public class PersonAccounts : MonoBehaviour
	{
		public GameObject			playerPrefab;
		public GameObject			enemyPrefab;
		public PersonController		player;
		public PersonStatus[]		enemies;
		public Transform[]			personSpawningTransforms;
		public CameraController		cameraController;

		/// <summary>
		/// Player respawns left for the level; SpawnAllPersons sets it and only CanRespawnPlayer
		/// decrements it.
		/// </summary>
		int remainingRespawns;

		public void StartSpawningPersons()
		{
			// Cached here because every other method switches camera type through this field.
			cameraController = Camera.main.GetComponent<CameraController>();
			StartCoroutine("SpawnAllPersons");
		}

		/// <summary>
		/// Replaces the current player with a fresh one at the first spawn point, without spending
		/// a respawn.
		/// </summary>
		public void RevivePlayer(){

			if (player) {
				Destroy (player.gameObject);
			}
			player = SpawnNewPerson (personSpawningTransforms [0], true);
			player.isPlayer = true;

			if(CameraObject.instance){
				CameraObject.instance.InitPlayer();
			}

			cameraController.ChangeCameraType (CameraType.FollowPerson, player.transform);

		
		}

		public IEnumerator SpawnAllPersons ()
		{
			remainingRespawns = ManagerOperations.instance.progressionManager.GetNoOfPlayerRespawns ();

			int playerSpawnPoint = 0;
			int numberOfEnemies = ManagerOperations.instance.progressionManager.GetNumOfEnemies ();
			enemies = new PersonStatus[numberOfEnemies];
			// Runs numberOfEnemies + 1 times, with index 0 the player and indices 1..n filling
			// enemies[i-1]. With 3 enemies, i goes 0 to 3 and fills enemies[0..2]. Spawn points
			// are taken in order, wrapping with modulo when there are fewer points than persons.
			for(int i = 0; i <= numberOfEnemies; i++)
			{
				PersonController personControllerScript;

				// Player spawning
				if(i == 0)
				{
					personControllerScript = SpawnNewPerson(personSpawningTransforms[(playerSpawnPoint + i) % personSpawningTransforms.Length], true);

					// In a demo scene the player-prefab person is not player-controlled, and the
					// camera is left unchanged.
					if(ManagerOperations.instance.isDemoScene)
					{
						personControllerScript.isPlayer = false;
					}
					else
					{
						personControllerScript.isPlayer = true;
						if (ManagerOperations.instance.spawningOutsideMainArena && UserPrefs.currentLevel!=2) {
							cameraController.ChangeCameraType(CameraType.GivingRoundView, ManagerOperations.instance.carWaypoints.GetFirstWaypoint());
						}
						else{
							cameraController.ChangeCameraType(CameraType.FollowPerson, personControllerScript.transform);
						}
					}
					player = personControllerScript;

					// Waits one frame after instantiation before calling InitPlayer.
					yield return null;
					if(CameraObject.instance){
						CameraObject.instance.InitPlayer();
					}
				}

				// Enemies spawning
				else
				{
					personControllerScript = SpawnNewPerson(personSpawningTransforms[(playerSpawnPoint + i) % personSpawningTransforms.Length], false);
					personControllerScript.isPlayer = false;
					enemies[i-1] = new PersonStatus(i-1, personControllerScript);
				}
				if(CameraObject.instance){
					CameraObject.instance.Init();
				}
				// Outside the main arena each spawn waits 4 seconds in total instead of 2.
				if (ManagerOperations.instance.spawningOutsideMainArena) {
					yield return new WaitForSeconds (2.0f);
				}
				yield return new WaitForSeconds(2.0f);
			}
			if (ManagerOperations.instance.spawningOutsideMainArena) {
				// Outside level 2, a player still in personMode 0 is sent into the nearest car,
				// and the camera follows it; the spawning area is then switched on.
				if (player.personMode==0 && UserPrefs.currentLevel!=2) {
					player.CheckForNearestCarAndEnterit ();
					cameraController.ChangeCameraType(CameraType.FollowPerson, player.transform);
				}
				ManagerOperations.instance.spawningArea.gameObject.SetActive (true);
				ManagerOperations.instance.spawningArea.enabled = true;
			}
			if(CameraObject.instance){
				CameraObject.instance.Init();
			}

		}
		
		/// <summary>
		/// For the player, this spends a respawn or schedules a level fail. An enemy is replaced by
		/// a new one at a random spawn point in the same slot.
		/// </summary>
		public void RespawnPerson (PersonController personControllerScript)
		{
			GetComponent<AudioSource>().Play();
			if(personControllerScript.isPlayer)
			{
				cameraController.ChangeCameraType(CameraType.GivingRoundView, personControllerScript.transform);
				if(CanRespawnPlayer())
				{
					StartCoroutine(RespawnPlayer());
				}
				else
				{
					ManagerOperations.instance.Invoke("LevelFail", 1.0f);
				}
			}
			else
			{
				// Every matching slot is replaced, and the new PersonStatus keeps slot index i.
				for(int i = 0; i < enemies.Length; i++)
				{
					if(enemies[i] != null && enemies[i].IsThisPerson(personControllerScript))
					{
						int spawnPositionIndex = Random.Range(0, personSpawningTransforms.Length);
						PersonController personControllerScriptCache = SpawnNewPerson(personSpawningTransforms[spawnPositionIndex], false);
						personControllerScriptCache.isPlayer = false;
						enemies[i] = new PersonStatus(i, personControllerScriptCache);
					}
				}
			}
			if(CameraObject.instance){
				CameraObject.instance.Init();
			}
		}

		/// <summary>
		/// Spends one respawn when any remain; with 2 left, successive calls return true, true,
		/// then false.
		/// </summary>
		bool CanRespawnPlayer()
		{
			if(remainingRespawns > 0)
			{
				remainingRespawns--;
				return true;
			}
			return false;
		}

		IEnumerator RespawnPlayer()
		{
			yield return new WaitForSeconds(0.1f);
			// Random.Range with int bounds excludes the maximum, so every spawn point index can be
			// picked.
			int playerSpawnPoint = Random.Range(0, personSpawningTransforms.Length);
			PersonController personControllerScript = SpawnNewPerson(personSpawningTransforms[playerSpawnPoint], true);
			if(ManagerOperations.instance.isDemoScene)
			{
				personControllerScript.isPlayer = false;
			}
			else
			{
				personControllerScript.isPlayer = true;
				cameraController.ChangeCameraType(CameraType.FollowPerson, personControllerScript.transform);
			}
			player = personControllerScript;
			if(CameraObject.instance){
				CameraObject.instance.InitPlayer();
			}
			cameraController.ChangeCameraType(CameraType.FollowPerson, player.transform);
			
		}

		/// <summary>
		/// Marks matching enemy slots dead and checks for level completion. Exceptions inside the
		/// enemy loop are caught and ignored. If the person is the player, its object is destroyed
		/// and LevelFail is scheduled.
		/// </summary>
		public void DeclareDead (PersonController personControllerScript)
		{
			if (personControllerScript == null) {
				return;
			}
			for(int i = 0; i < enemies.Length; i++)
			{
				try {
					if (enemies[i].IsThisPerson(personControllerScript)) {
						enemies[i].DeclareDead ();
						CheckAnyEnemyAlive ();
					}
				}catch{
				}
			}
			if(player == personControllerScript)
			{
				cameraController.ChangeCameraType(CameraType.GivingRoundView, player.transform);
				Destroy(player.gameObject);
				ManagerOperations.instance.Invoke("LevelFail", 1.0f);
			}

		}

		/// <summary>
		/// The level completes only when no enemy is both alive and in a personMode other than 0;
		/// the first such enemy ends the check.
		/// </summary>
		void CheckAnyEnemyAlive ()
		{
			for(int i = 0; i < enemies.Length; i++)
			{
				if(enemies[i].IsAlive () && enemies[i].personController.personMode!=0)
				{
					return;
				} 
			}
			if(player)
				cameraController.ChangeCameraType(CameraType.GivingRoundView, player.transform);
			ManagerOperations.instance.Invoke("LevelComplete", 1.0f);
		}

		/// <summary>
		/// Runs the completion check, then also schedules LevelFail when no player object exists.
		/// </summary>
		public void CheckIfGameOver ()
		{
			CheckAnyEnemyAlive ();
			if (player) {
			} 
			else {
				ManagerOperations.instance.Invoke("LevelFail", 1.0f);
			}
		}
		
		/// <summary>
		/// Chooses the prefab by isPlayer, copies the spawn transform's position and rotation onto
		/// the new instance, and returns its PersonController.
		/// </summary>
		PersonController SpawnNewPerson (Transform spawnTransform, bool isPlayer)
		{
			GameObject personGameObject;
			if(isPlayer)
			{
				personGameObject = Instantiate(playerPrefab);
			}
			else
			{
				personGameObject = Instantiate(enemyPrefab);
			}
			personGameObject.transform.position = spawnTransform.position;
			personGameObject.transform.rotation = spawnTransform.rotation;
			return personGameObject.GetComponent<PersonController>();
		}
	}
}
