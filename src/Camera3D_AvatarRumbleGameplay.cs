using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// Frames the arena center together with every living player, easing toward that view and
    /// staying inside the arena's camera bounds.
    /// </summary>
    public class Camera3D_AvatarRumbleGameplay : Camera3D
    {
        /// <summary>
        /// Applied after the arena's Z bounds, so the final distance is always within 70 to 200.
        /// </summary>
        private const float ZOOM_MIN = 70.0f;       // Close
        private const float ZOOM_MAX = 200.0f;      // Far
        
        /// <summary>
        /// Fractions of the remaining distance covered per update; zoom eases in three times faster
        /// than panning.
        /// </summary>
        private const float ZOOM_LERP_SPEED = 0.075f;
        private const float MOVE_LERP_SPEED = 0.025f;

        private Vector3 target = Vector3.Zero;
        private Vector3 desiredCenter = new Vector3(0.0f, 25.0f, 125.0f);

        // Camera Shake
        private Vector2 shakeDirection = Vector2.Zero;
        /// <summary>
        /// A separate Random used only for shake offsets.
        /// </summary>
        private Random randomNumber = new Random();
        private float shakeIntensity = 0.0f;
        private float shakeDegredation = 0.95f;

        public Camera3D_AvatarRumbleGameplay(float FOV,
                                             float screenWidth, float screenHeight,
                                             float nearPlane, float farPlane)
            : base(FOV, screenWidth, screenHeight, nearPlane, farPlane)
        {
            // Nothing required here.. it's an empty constructor
        }

        public Vector3 Target
        {
            get
            {
                return target;
            }
        }

        /// <summary>
        /// Snaps the camera to the desired location instantly, no lerp
        /// </summary>
        public void Snap( Vector3 snapCenter )
        {
            // Sets only the position; the target is not changed, and the next Update eases on from
            // here.
            center = snapCenter;
        }

        public override void Update(GameTime gameTime)
        {
            // Update camera shake each step
            updateShake();

            // This method will deal with positioning the camera
            List<Vector2> objectsOfInterest = new List<Vector2>();

            // Add the arena first, if applicable else (0, 32)
            if (Game1.CurrentArena != null)
                objectsOfInterest.Add(Game1.CurrentArena.ArenaCenter);
            else
                objectsOfInterest.Add(new Vector2(0, 32));

            // Now iterate through the player list and add each player's glob position
            foreach (Player player in Game1.Instance.PlayerList)
            {
                // Null slots and dead players are left out of the framing.
                if (player != null)
                    if (player.Alive)
                        objectsOfInterest.Add(new Vector2(player.Center.X, player.Center.Y));
            }

            // If there are fewer than two objects we are interested in, then
            // set the camera center to the hardcoded value
            if (objectsOfInterest.Count <= 1)
            {
                // The arena center is always added, so a count of one means no living players.
                // This fixed view skips easing and bounds.
                center = new Vector3(0, 32, 150);
                target = new Vector3(0, 32, 0);

                base.Update(gameTime);
            }
            else  // We have a lot of objects, apply Camera dynamics
            {
                // Now iterate through the list of objects that we are interested in and find
                // the bounding rectangle
                float furthestLeft = -1, furthestRight = 1;
                // The box starts at -1 to 1 rather than at the first item, so it always spans at
                // least x and y from -1 to 1.
                float furthestTop = -1, furthestBottom = 1;

                foreach (Vector2 item in objectsOfInterest)
                {
                    if (item.X < furthestLeft)
                        furthestLeft = item.X;
                    if (item.X > furthestRight)
                        furthestRight = item.X;
                    if (item.Y < furthestTop)
                        furthestTop = item.Y;
                    if (item.Y > furthestBottom)
                        furthestBottom = item.Y;
                }

                float distanceX = Math.Abs(furthestRight - furthestLeft);
                float distanceY = Math.Abs(furthestBottom - furthestTop);
                // Height counts 1.5 times. For players spread 100 wide and 40 tall: distanceY =
                // 60, and Z = max(100, 60) × 1.4 = 140.
                distanceY *= 1.50f;

                // Compute desired center
                desiredCenter.X = MathHelper.Lerp(furthestLeft, furthestRight, 0.5f);
                desiredCenter.Y = MathHelper.Lerp(furthestTop, furthestBottom, 0.5f);
                desiredCenter.Z = Math.Max(distanceX, distanceY);
                desiredCenter.Z *= 1.40f;

                // Lerp to this point
                center.X = MathHelper.Lerp(center.X, desiredCenter.X, MOVE_LERP_SPEED);
                center.Y = MathHelper.Lerp(center.Y, desiredCenter.Y, MOVE_LERP_SPEED);
                center.Z = MathHelper.Lerp(center.Z, desiredCenter.Z, ZOOM_LERP_SPEED);

                // If we are just a wee bit away from our destination, just set it there
                if ((center - desiredCenter).Length() < 0.25f)
                    center = desiredCenter;

                // Make sure the camera center stays within the parameters of the arena
                if (center.X < Game1.CurrentArena.CameraBounds_MinX)
                    center.X = Game1.CurrentArena.CameraBounds_MinX;
                if (center.X > Game1.CurrentArena.CameraBounds_MaxX)
                    center.X = Game1.CurrentArena.CameraBounds_MaxX;
                if (center.Y < Game1.CurrentArena.CameraBounds_MinY)
                    center.Y = Game1.CurrentArena.CameraBounds_MinY;
                if (center.Y > Game1.CurrentArena.CameraBounds_MaxY)
                    center.Y = Game1.CurrentArena.CameraBounds_MaxY;
                if (center.Z < Game1.CurrentArena.CameraBounds_MinZ)
                    center.Z = Game1.CurrentArena.CameraBounds_MinZ;
                // Order matters: the zoom limits are applied after the arena's, so they take
                // priority. For example, with an arena MaxZ of 160 the result stays within 70 to
                // 160.
                if (center.Z < Camera3D_AvatarRumbleGameplay.ZOOM_MIN)
                    center.Z = Camera3D_AvatarRumbleGameplay.ZOOM_MIN;
                if (center.Z > Game1.CurrentArena.CameraBounds_MaxZ)
                    center.Z = Game1.CurrentArena.CameraBounds_MaxZ;
                if (center.Z > Camera3D_AvatarRumbleGameplay.ZOOM_MAX)
                    center.Z = Camera3D_AvatarRumbleGameplay.ZOOM_MAX;

                // We're going to let the target follow the camera center in the X and Y axes
                // but the Z component will be hardcoded at zero always in the Avatar Rumble
                // arenas.
                target.X = center.X;
                target.Y = center.Y;
                target.Z = 0.0f;

                // Call the base class Update method
                base.Update(gameTime);
            }
        }

        protected override void updateMatricies()
        {
            // Manually set the forward and up vectors
            forwardVector = MIRIZOUtility.SafeNormalizeVector3(target - center);
            upVector = new Vector3(0, 1.0f, 0);

            Vector3 cameraShakeDir = new Vector3(shakeDirection.X, shakeDirection.Y, 0);
            // Offsetting both the eye and the target shifts the camera sideways without turning
            // it.
            setViewProjectionMatricies(center + cameraShakeDir, target + cameraShakeDir);
        }

        public void Shake(float shakeIntensity, float shakeDegredation)
        {
            // Only a stronger shake replaces the current one; a weaker one is ignored along with
            // its decay. Decay is clamped to 0.5 to 0.999.
            if (Math.Abs(shakeIntensity) > Math.Abs(this.shakeIntensity))
            {
                this.shakeIntensity = shakeIntensity;

                if (shakeDegredation <= 0.5f)
                    shakeDegredation = 0.5f;
                if (shakeDegredation >= 0.999f)
                    shakeDegredation = 0.999f;
                this.shakeDegredation = shakeDegredation;
            }
        }

        private void updateShake()
        {
            // Below 0.01 the shake is treated as finished. Example: 2.5 at 0.9 per update ends
            // after 53 updates; 2 at 0.98 ends after 263.
            if (Math.Abs(shakeIntensity) <= 0.01f)
            {
                // Shortcut it!
                shakeIntensity = 0;
            }
            else
            {
                // Each component lies in [-0.5, 0.5) before scaling, so intensity 2.5 moves up to
                // 1.25 units per axis.
                shakeDirection.X = (float)(randomNumber.NextDouble() - 0.5);
                shakeDirection.Y = (float)(randomNumber.NextDouble() - 0.5);

                shakeDirection *= shakeIntensity;

                shakeIntensity *= shakeDegredation;
            }
        }
    }
}
