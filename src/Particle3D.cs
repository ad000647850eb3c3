/*
 * Represents one pooled billboard particle. SetParameters jitters the start position, makes the
 * size a cube and picks a frame from a 5×5 texture atlas. Each Update moves it by velocity, spins
 * it and multiplies its size. The lifetime counts down in milliseconds; after that it fades by
 * fadeSpeed or, failing that, shrinks. It dies once alpha reaches 0 or its size vector is shorter
 * than 2. CompareTo sorts particles farthest-from-camera first, and Reset parks dead particles far
 * away so they sort to the front.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using CustomAvatarAnimation;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// Instances are created and reused by the particle engine's pool, never thrown away.
    /// </summary>
    public class Particle3D : IComparable<Particle3D>
    {
        //==========
        //>CONSTANT
        //==========
        private const float TEXTURE_ATLAS_PARTICLES_PER_AXIS = 5;
                
        //==========
        //>METHODS
        //==========
        //>Comparable overrides

        public int CompareTo(Particle3D obj)
        {
            // Distances come from Game1.Camera at the moment of sorting. Comparing the other
            // particle's distance to this one's gives descending order, farthest first.
            float distOld = (Center - Game1.Camera.Center).Length();
            float distNew = (obj.Center - Game1.Camera.Center).Length();
            return distNew.CompareTo(distOld);
        }

        //===================
        //>RESET
        //===================

        public void Reset()
        {
            alive = false;
            center.X = 0;
            center.Y = 0;
            // Z = 1e9 puts dead particles farthest from the camera, so sorting moves them to the
            // start of the list.
            center.Z = 1e9f;        
        }

        //==============
        //>PROPERTIES
        //==============

        public bool Alive
        {
            get { return alive; }
        }

        public Vector3 Center
        {
            get { return center; }
        }

        public Vector3 Dimensions
        {
            get { return dimensions; }
        }

        public Vector3 Velocity
        {
            get { return velocity; }
        }

        public float Alpha
        {
            get { return alpha; }
        }

        public float FadeSpeed
        {
            get { return fadeSpeed; }
        }

        public float Rotation
        {
            get { return rotation; }
        }

        public float RotationSpeed
        {
            get { return rotationSpeed; }
        }

        public float ScaleFactor
        {
            get { return scaleFactor; }
        }

        public int LifeTimer
        {
            get { return lifeTimer; }
        }

        public Vector2 UVCoords
        {
            get { return uvCoords; }
        }

        //===============================
        //>INITIALIZATION/INITIAL
        //===============================

        public void SetParameters(Vector3 center, float dimensions, Vector3 velocity, 
            int lifeTime, float alpha, float fadeSpeed,
            float rotation, float rotationSpeed, float scaleFactor,
            int uvFrameX, int uvFrameY)        
        {
            //Position
            // - x, y and z will be random
            this.center = center + new Vector3((float)Game1.RandomNumber.NextDouble()-.5f ,
                (float)Game1.RandomNumber.NextDouble() - .5f, ((float)Game1.RandomNumber.NextDouble() - .5f) * 2); 
            // The offset just added is in [-0.5,0.5) on X and Y and in [-1,1) on Z. The size
            // becomes a cube with this side on every axis.
            this.dimensions = new Vector3(dimensions, dimensions, dimensions);

            this.velocity = velocity;
            lifeTimer = lifeTime;

            //Alpha and Scale
            this.alpha = alpha;
            this.fadeSpeed = fadeSpeed;
            this.rotation = rotation;
            this.rotationSpeed = rotationSpeed;
            this.scaleFactor = scaleFactor;


            //Texture
            uvCoords.X = uvFrameX * (1 / TEXTURE_ATLAS_PARTICLES_PER_AXIS); 
            // Each atlas cell is 1/5 = 0.2 of the texture, so frame (2,3) gives UV offset
            // (0.4,0.6).
            uvCoords.Y = uvFrameY * (1 / TEXTURE_ATLAS_PARTICLES_PER_AXIS);            

            //Alive
            alive = true;
        }

        public Matrix Transforms
        {
            get { return transforms; }
        }

        //========
        //>BODY:
        //========
        public void Update(GameTime gameTime)
        {
            // Uses the global camera; the engine's camera overload passes its own vectors instead.
            Update(gameTime, Game1.Camera.Center, Game1.Camera.NormalizedUp, Game1.Camera.NormalizedForward);

        }

        //For Orthogonal effects
        public void Update(GameTime gameTime, Vector3 cameraCenter, Vector3 normalizedUp, Vector3 normalizedForward)
        {
            if (!alive)
                return;

            // Movement, spin and scaling are per call and ignore gameTime; only lifeTimer uses
            // elapsed milliseconds.
            center += velocity;
            rotation += rotationSpeed;
            dimensions *= scaleFactor;

            // After the timer runs out, alpha drops by fadeSpeed each update; if fadeSpeed is 0 or
            // less, size shrinks by 0.75 each update. Example: with scaleFactor 1, a side of 10
            // falls to about 1.00 after 8 shrinks, giving a length of about 1.73, under 2.
            if (lifeTimer > 0)
                lifeTimer -= gameTime.ElapsedGameTime.Milliseconds;
            else if (fadeSpeed > 0)
                alpha -= fadeSpeed;
            else
                dimensions *= .75f;

            // The length test applies to the whole size vector, so a cube dies once its side drops
            // below about 1.155. The matrix is still rebuilt on the update in which the particle
            // dies.
            if (alpha <= 0 || dimensions.Length() < 2)
                alive = false;

            //Transform processing            
            transforms = Matrix.CreateScale(dimensions) *
                Matrix.CreateRotationZ(rotation) *
                Matrix.CreateBillboard(center, cameraCenter,
                normalizedUp, normalizedForward);
        }

        //=========
        //>FIELDS
        //=========

        private bool alive = true;

        //>Physical
        private Vector3 center = Vector3.Zero;
        private Vector3 dimensions = Vector3.Zero;
        private Vector3 velocity = Vector3.Zero;

        //>Alpha
        private float alpha = 1;
        private float fadeSpeed = 0;

        //>Rotation
        private float rotation = 0;
        private float rotationSpeed = 0;
        /// <summary>
        /// Multiplied into dimensions every update; 1 keeps the size steady, below 1 shrinks and
        /// above 1 grows.
        /// </summary>
        private float scaleFactor = 1;

        //>Life
        private int lifeTimer = 500;

        //>Texture
        private Vector2 uvCoords = Vector2.Zero;

        //>Transformation
        Matrix transforms = Matrix.Identity;
    }
}
