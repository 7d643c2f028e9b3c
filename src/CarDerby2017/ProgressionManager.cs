using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// The round's settings, set in the inspector.
    /// </summary>
    public class ProgressionManager : MonoBehaviour
    {
        public int totalNumOfCars = 4;
        public int numOfEnemies = 3;
        public int noOfPlayerRespawns = 1;
        // Chance that an opponent picks the player as its target.
        public float attackPlayerProbability = 0.5f;
        // Chance, every 5 s, that an opponent attacks rather than roams.
        public float attackModeProbability = 0.6f;

        public int GetTotalNumOfCars()
        {
            return totalNumOfCars;
        }

        public int GetNumOfEnemies()
        {
            return numOfEnemies;
        }

        public int GetNoOfPlayerRespawns()
        {
            return noOfPlayerRespawns;
        }

        public float GetAttackPlayerProbability()
        {
            return attackPlayerProbability;
        }

        public float GetAttackModeProbability()
        {
            return attackModeProbability;
        }
    }
}
