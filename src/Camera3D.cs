using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// The base of every camera in the game. It owns the projection (built once from the field of view
    /// and the screen size) and the view matrix, which each kind of camera rebuilds in updateMatricies()
    /// from where it sits (center) and where it looks (forwardVector / upVector).
    /// </summary>
    public abstract class Camera3D
    {
        protected Vector3 center = Vector3.Zero;
        protected Vector3 forwardVector = Vector3.Forward;
        protected Vector3 upVector = Vector3.Up;

        private Matrix viewMatrix = Matrix.Identity;
        private Matrix projectionMatrix = Matrix.Identity;

        /// <summary>
        /// The projection is built only here. FOV is in degrees and the aspect ratio is width /
        /// height, e.g. 1280 / 720 ≈ 1.78, so a new screen size needs a new camera.
        /// </summary>
        public Camera3D(float FOV,
                        float screenWidth, float screenHeight,
                        float nearPlane, float farPlane)
        {
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(FOV),
                                                                   screenWidth / screenHeight,
                                                                   nearPlane, farPlane);

            // Until the first Update, look down the forward vector from the origin
            viewMatrix = Matrix.CreateLookAt(center, center + forwardVector, upVector);
        }

        #region Accessors

        public Vector3 Center
        {
            get
            {
                return center;
            }
        }

        public Vector3 NormalizedUp
        {
            get
            {
                // The stored vectors can have any length; this returns a normalized copy.
                return MIRIZOUtility.SafeNormalizeVector3(upVector);
            }
        }

        public Vector3 NormalizedForward
        {
            get
            {
                return MIRIZOUtility.SafeNormalizeVector3(forwardVector);
            }
        }

        public Matrix ViewMatrix
        {
            get
            {
                return viewMatrix;
            }
        }

        public Matrix ProjectionMatrix
        {
            get
            {
                return projectionMatrix;
            }
        }

        #endregion

        #region Update Methods

        public virtual void Update(GameTime gameTime)
        {
            updateMatricies();
        }

        /// <summary>
        /// Each camera decides here where it looks, then calls setViewProjectionMatricies().
        /// </summary>
        protected virtual void updateMatricies()
        {
            // The target is one forward vector ahead; CreateLookAt uses only the direction, which
            // must not be parallel to upVector.
            setViewProjectionMatricies(center, center + forwardVector);
        }

        protected void setViewProjectionMatricies(Vector3 position, Vector3 target)
        {
            // Only the view is rebuilt; the projection stays as built in the constructor.
            viewMatrix = Matrix.CreateLookAt(position, target, upVector);
        }

        #endregion
    }
}
