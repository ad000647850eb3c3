/*
 * Points a camera from one position at another. Each frame the caller supplies both points, and
 * the matrix rebuild derives the forward direction from them with a fixed world-up axis.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Rumble_2
{
    public class Camera3D_Target : Camera3D
    {
        private Vector3 target = Vector3.Zero;

        #region Constructors

        public Camera3D_Target(float FOV, float screenWidth, float screenHeight, float nearPlane, float farPlane)
            : base(FOV, screenWidth, screenHeight, nearPlane, farPlane)
        {

        }

        #endregion

        #region Accessors & Mutators

        public Vector3 Target
        {
            get
            {
                return target;
            }
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Temporarily don't use this because it is a safety
        /// to prevent it from being out of order.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Stores both points before base.Update runs, so the rebuilt matrices use this frame's
        /// values. The parameterless Update override does nothing.
        /// </summary>
        public void Update(Vector3 cameraCenter, Vector3 targetCenter, GameTime gameTime)
        {
            center = cameraCenter;
            target = targetCenter;

            base.Update(gameTime);
        }

        protected override void updateMatricies()
        {
            // Forward is target minus center, so a camera at (0, 10, -20) aimed at the origin
            // faces (0, -10, 20) before normalizing. Up is always world Y.
            forwardVector = MIRIZOUtility.SafeNormalizeVector3(target - center);
            upVector = new Vector3(0.0f, 1.0f, 0.0f);
            setViewProjectionMatricies(center, target);
        }
        #endregion
    }
}
