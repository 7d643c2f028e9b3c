using System.Collections;
using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// Arena helpers. The arena is a circle of arenaRadius about this object's position; cars roam
    /// round it at half that radius.
    /// </summary>
    public class CommonMethods : MonoBehaviour
    {
        public static CommonMethods instance;

        public float sightDistance = 30f;
        public float minHeight = -10f;
        public bool isClashOfCarsView;
        public float arenaRadius = 60f;

        void Awake()
        {
            instance = this;
        }

        public static bool RandomBool(float probability)
        {
            return Random.value < probability;
        }

        public bool IsWithInTheBoundries(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            offset.y = 0;
            return offset.sqrMagnitude < arenaRadius * arenaRadius;
        }

        /// <summary>
        /// A point 10 degrees further round the arena centre than the given transform, as
        /// CameraController.NextLocation does for the camera.
        /// </summary>
        public Vector3 NextLocation(bool isClockwise, Transform fromTransform)
        {
            Vector3 offset = fromTransform.position - transform.position;
            float angle = Vector2.Angle(new Vector2(1, 0), new Vector2(offset.x, offset.z));
            if (offset.z < 0)
            {
                angle = 360 - angle;
            }
            angle += isClockwise ? -10 : 10;
            angle *= Mathf.Deg2Rad;
            return transform.position + 0.5f * arenaRadius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
        }

        public float GetSquareDistance(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude;
        }

        public void DestroyGameObjecUsingCoroutine(GameObject objectToBeDestroyed, float delay)
        {
            StartCoroutine(DestroyAfter(objectToBeDestroyed, delay));
        }

        IEnumerator DestroyAfter(GameObject objectToBeDestroyed, float delay)
        {
            yield return new WaitForSeconds(delay);
            Destroy(objectToBeDestroyed);
        }
    }
}
