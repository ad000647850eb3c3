using Microsoft.Xna.Framework;

namespace Avatar_Rumble_2
{
    // The type of attack sphere
    public enum AttackSphereType
    {
        Normal,
        EnergyBall,
    };

    // Controller rumbling
    public struct RumbleInfo
    {
        // The rumble effect is both amplitude and duration
        public float RumbleTimer;
        public float RumbleDegrade;
        public Vector2 RumbleAmount;
    };
}
