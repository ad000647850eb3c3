#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SkinnedModel;
#endregion

namespace Avatar_Rumble_2
{
    /// <summary>
    /// An attack sphere that belongs to the arena rather than to a player (spiked balls, missiles,
    /// explosions, stampeding guppies...). It is not attached to a bone: the arena moves it with Teleport()
    /// every frame, and it stays alive for the whole match. It hurts a fighter whose CollisionSphere_Player
    /// it touches exactly as an attack without an owner does (Player.TakeDamage), through OnCollision.
    /// </summary>
    public class CollisionSphere_Hazard : CollisionSphere_Attack
    {
        // A hazard never runs out; its life span is only how long a fighter it has hit
        // is safe from being hit by this same hazard again (Player.TakeDamage registers it).
        private const int REHIT_DELAY_FRAMES = 30;

        // Every hazard gets its own attack ID, so that different hazards can each land their hit
        private static int hazardCounter = 0;

        // The launch vector the arena asked for; Vector2.Zero means "away from the hazard"
        private Vector2 hazardLaunchVector = Vector2.Zero;

        /// <summary>
        /// The base setup leaves the hazard alive with attackID "" and radius × 1.2 until
        /// SetParameters_Hazard is called.
        /// </summary>
        public CollisionSphere_Hazard(float radius)
            : base(radius, Vector3.Zero, "", null)
        {
            debugColor = Color.Purple;
        }

        public void SetParameters_Hazard(float radius, int damage, float knockback, Vector2 launchVector, int hitLagFrames)
        {
            // This also applies the 1.2 radius and 1.35 knockback scaling. 30 frames gives a 500
            // ms life span.
            SetParameters_Attack(radius, Vector3.Zero, "", null, 0, REHIT_DELAY_FRAMES, damage, knockback,
                launchVector, hitLagFrames, "", AttackSphereType.Normal);

            // Taken from the field after SetParameters_Attack has normalised it, because
            // launchVector is overwritten on each hit below.
            hazardLaunchVector = this.launchVector;

            // Each call takes a new number, so calling this again gives the hazard a new ID.
            hazardCounter++;
            attackID = "Hazard" + hazardCounter.ToString();
        }

        /// <summary>
        /// Moves the hazard to the given position (arenas call this each frame).
        /// </summary>
        public void Teleport(Vector3 newCenter)
        {
            // Only moves the sphere. Alive and the timers are not changed.
            center = newCenter;
        }

        // Hazards are placed by Teleport, never by a skeleton
        public override void Update(Matrix[] worldTransforms, SkinningData skinningData, GameTime gameTime)
        {
        }

        public override void Update(List<Matrix> worldTransforms, GameTime gameTime)
        {
        }

        public override void OnCollision(CollisionSphere other)
        {
            // A fighter's attack cannot cancel the arena's hazard
            if (other is CollisionSphere_Attack)
                return;

            if (other is CollisionSphere_Player && hazardLaunchVector == Vector2.Zero)
            {
                // No direction given: knock the fighter away from the hazard (and never down into the floor)
                Vector2 away = MIRIZOUtility.NormalizedVector2FacingTarget(new Vector2(Center.X, Center.Y),
                    new Vector2(other.Center.X, other.Center.Y));
                // Abs keeps a downward result pointing upward, mirrored.
                away.Y = Math.Abs(away.Y);
                // Falls back to straight up when no direction could be found, for example when the
                // two centres match.
                if (away == Vector2.Zero)
                    away = new Vector2(0, 1);
                launchVector = MIRIZOUtility.SafeNormalizeVector2(away);
            }

            base.OnCollision(other);
        }
    }
}
