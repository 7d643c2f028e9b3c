using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// The path that leads a car from outside into the main arena.
    /// </summary>
    public class CarWaypoints : MonoBehaviour
    {
        public Transform[] waypoints;

        public Transform GetFirstWaypoint()
        {
            return waypoints[0];
        }

        /// <summary>The waypoint after the given one, or null after the last.</summary>
        public Transform GetNextWaypoint(Transform currentWaypoint)
        {
            int next = System.Array.IndexOf(waypoints, currentWaypoint) + 1;
            return next < waypoints.Length ? waypoints[next] : null;
        }
    }
}
