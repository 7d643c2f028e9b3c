/*
 * Holds the settings for one camera view, and the enums naming the camera modes and the car AI
 * modes. The settings are serializable, so each view's four numbers can be set.
 */
namespace CarDerby2017
{
    [System.Serializable]
    public class CameraValues
    {
        public float camDistanceFromTarget;
        public float camHeightAboveTarget;
        public float lookAtPointHeightAboveTarget;
        public float damping;
    }

    public enum CameraType
    {
        FollowCar,
        FollowPerson,
        GivingRoundView,
        Idle
    }

    public enum CarAIMode
    {
        AttackMode,
        FreePlayMode,
        ReturningToArena
    }
}
