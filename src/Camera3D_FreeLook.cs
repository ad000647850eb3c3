using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// Free-look camera steered by player one's gamepad: the left stick moves the center along the
    /// current view direction, and the right stick turns and tilts it.
    /// </summary>
    public class Camera3D_FreeLook : Camera3D
    {
        /// <summary>
        /// Stick readings at or below this magnitude are ignored as a dead zone.
        /// </summary>
        private const float THUMBSTICK_THRESHHOLD = 0.15f;

        private float leftRightRot = 0;
        private float upDownRot = 0;

        /// <summary>
        /// Keeping pitch within ±80° stops the view from passing straight up or down and flipping
        /// over.
        /// </summary>
        private float ROT_UPDOWN_MIN = MathHelper.ToRadians(-80.0f);
        private float ROT_UPDOWN_MAX = MathHelper.ToRadians( 80.0f);

        public Camera3D_FreeLook(float FOV,
                                 float screenWidth, float screenHeight,
                                 float nearPlane, float farPlane) : base( FOV,screenWidth, screenHeight, nearPlane, farPlane )
        {
            // Nothing required here, just constructing the base
        }

        public float LeftRightRot
        {
            get
            {
                return leftRightRot;
            }
            set
            {
                leftRightRot = value;
            }
        }

        public float UpDownRot
        {
            get
            {
                return upDownRot;
            }
            set
            {
                upDownRot = MathHelper.Clamp(value, ROT_UPDOWN_MIN, ROT_UPDOWN_MAX);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Sanity check, the thumb stick values are from -1.0 to 1.0f, so to make it easier to handle, I
            // made a thumbstick threshhold value so if it's too small it is just ignored.
            if (Math.Abs(GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Length()) > THUMBSTICK_THRESHHOLD)
                center += Vector3.Transform(new Vector3(GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X,
                                                          0,
                                                        -GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y),
                                            Matrix.CreateRotationX(upDownRot) * Matrix.CreateRotationY(leftRightRot)); 


            // Full deflection turns 3° per Update, so the turn speed follows the update rate: at
            // 60 updates per second that is 180° per second. Subtracting makes pushing right turn
            // right.
            if (Math.Abs(GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.X) > THUMBSTICK_THRESHHOLD)
                leftRightRot -= MathHelper.ToRadians(GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.X * 3);

            // Going through the property applies the pitch clamp. Pushing up lowers the view.
            if (Math.Abs(GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.Y) > THUMBSTICK_THRESHHOLD)
                UpDownRot = UpDownRot - MathHelper.ToRadians(GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.Y * 3);

            base.Update(gameTime);
        }

        /// <summary>
        /// Pitch is applied before yaw, so tilting happens about the camera's own side axis and
        /// turning about world up.
        /// </summary>
        protected override void updateMatricies()
        {
            // The "target" for our look will be defined in terms of a forward vector
            // that we can transform later via a rotation matrix
            //
            // This matrix will change based off the upDownRot and leftRightRot members
            // so that our thumbstick control to look around is smooth
            Matrix doubleRotationMatrix = Matrix.CreateRotationX(upDownRot) * Matrix.CreateRotationY(leftRightRot);
            // Forward and up share one rotation, so they stay perpendicular. With both angles
            // zero, they are (0,0,-1) and (0,1,0).
            forwardVector = Vector3.Transform(Vector3.Forward, doubleRotationMatrix);
            upVector = Vector3.Transform(Vector3.Up, doubleRotationMatrix);

            Vector3 target = center + forwardVector;

            // We must call setViewProjectionMatricies() each frame for our 3D stuff to draw on the screen
            setViewProjectionMatricies(center, target);

            
        }
    }
}
