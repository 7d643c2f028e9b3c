/*
 * Keeps the slot records that CarAccounts and PersonAccounts keep. Each record pairs an index with
 * a controller and a private dead flag. A slot counts as alive only while that flag is unset and
 * its controller has not been destroyed. A CarStatus also keeps the car's CarHealth from
 * construction.
 */
using UnityEngine;

namespace CarDerby2017
{
    /// <summary>
    /// A car's slot in CarAccounts: its controller, whether someone drives it, and whether it still counts.
    /// </summary>
    public class CarStatus
    {
        public int index;
        public CarController carController;
        public CarHealth carHealth;
        public bool occupied;
        public PersonController occupyingPersonStatus;
        bool declaredDead;

        public CarStatus(int index, CarController carController)
        {
            this.index = index;
            this.carController = carController;
            carHealth = carController.carHealth;
        }

        public bool IsAlive()
        {
            // A destroyed controller converts to false, so a car removed from the scene stops
            // counting even without DeclareDead.
            return !declaredDead && carController;
        }

        public void DeclareDead()
        {
            declaredDead = true;
            // Declaring a car dead also stops its AI movement.
            carController.StopAIMovement();
        }

        public bool IsThisCar(CarController otherCarController)
        {
            return carController == otherCarController;
        }

        public float GetSquareDistance(Vector3 fromWorldPoint)
        {
            // The squared distance is enough for ordering, as Program's Drive uses it to pick the
            // nearest target.
            return (carController.transform.position - fromWorldPoint).sqrMagnitude;
        }
    }

    /// <summary>
    /// A person's slot in PersonAccounts.
    /// </summary>
    public class PersonStatus
    {
        public int index;
        public PersonController personController;
        bool declaredDead;

        public PersonStatus(int index, PersonController personController)
        {
            this.index = index;
            this.personController = personController;
        }

        public bool IsThisPerson(PersonController otherPersonController)
        {
            return personController == otherPersonController;
        }

        public void DeclareDead()
        {
            declaredDead = true;
        }

        public bool IsAlive()
        {
            // As with cars, a destroyed person controller also makes this slot not alive.
            return !declaredDead && personController;
        }
    }
}
