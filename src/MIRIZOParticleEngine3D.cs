/*
 * Runs particles as a lazily created singleton pool of 256 Particle3D objects, built and reset
 * when the engine is first requested. MakeParticle reuses the first dead particle and returns null
 * when all are alive. Each Update advances the live particles and sorts the whole list by
 * Particle3D.CompareTo, farthest from Game1.Camera first, so later draws land over earlier ones.
 * Draw binds the point-sprite effect to the particle model. It then draws each live particle in
 * list order with its own opacity, atlas offset and world matrix.
 */
using System;
using System.Collections.Generic;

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
    /// All particle state stays inside the fixed pool; no particle is created after construction.
    /// </summary>
    public class MIRIZOParticleEngine3D
    {
        //==========
        //>CONSTANT
        //==========
        private const int MAX_NUMBER_OF_PARTICLES = 256; 

        //==========
        //>Singleton
        //==========
        private static MIRIZOParticleEngine3D instance;

        //==========
        //>FIELDS
        //==========
        //>Assets
        private Effect particleEffect;
        private Model particleModel;
        private Texture2D particleTexture_Diffuse;
        
        //>ParticleList
        private List<Particle3D> particleList = new List<Particle3D>();

        //==========
        //>METHODS
        //==========
        //===========
        //>SINGLETON
        //===========
        public static MIRIZOParticleEngine3D GetInstance()
        {
            // The first call creates the engine and so loads its content; every later call returns
            // that same object.
            if (instance == null)
                instance = new MIRIZOParticleEngine3D();

            return instance;
        }
                
        //================================
        //>INITIALIZATION/INITIAL
        //>LOAD CONTENT
        //================================

        private MIRIZOParticleEngine3D()
        {
            // Loads from Game1.Instance.Content, so GetInstance must not be called before the
            // game's content manager is ready.
            customLoadContent();
        }

        private void customLoadContent()
        {
            //Assets
            particleEffect = Game1.Instance.Content.Load<Effect>("Shaders/PointSprite");
            particleModel = Game1.Instance.Content.Load<Model>("Particles/model_pointSprite");
            particleTexture_Diffuse = Game1.Instance.Content.Load<Texture2D>("Particles/particleLibrary");
            // Set once here and shared by every particle; UVCoords picks the frame within it.
            particleEffect.Parameters["DiffuseMap"].SetValue(particleTexture_Diffuse);
                        
            //Particles
            for (int i = 0; i < MAX_NUMBER_OF_PARTICLES; i++)
                particleList.Add(new Particle3D());
            // Starts every particle dead and parked far away.
            ResetParticles();
        }

        //==========
        //>UPDATE
        //==========
        public void ResetParticles()
        {
            foreach (Particle3D p in particleList)
                p.Reset();
        }

        /// <summary>
        /// Linear scan for the first dead particle, which is reset before it is handed out.
        /// </summary>
        private Particle3D getInactiveParticle()
        {
            foreach (Particle3D p in particleList)
            {
                if (!p.Alive)
                {
                    p.Reset();
                    return p;
                }
            }

            // Reached only when all 256 particles are alive.
            return null;
        }

        public Particle3D MakeParticle(Vector3 center, float dimensions, Vector3 velocity, 
            int lifeTime, float alpha, float fadeSpeed,
            float rotation, float rotationSpeed, float scaleFactor,
            int uvFrameX, int uvFrameY)
        {
            Particle3D particle = getInactiveParticle();

            // Callers must allow for null when the pool is full.
            if (particle == null)
                return null;

            particle.SetParameters(center, dimensions, velocity,
                lifeTime, alpha, fadeSpeed,
                rotation, rotationSpeed, scaleFactor,
                uvFrameX, uvFrameY);

            return particle;            
        }

        public void Update(GameTime gameTime)
        {
            foreach (Particle3D p in particleList)
            {
                if (p.Alive)
                    p.Update(gameTime);
            }

            // Dead particles are parked at Z = 1e9, so the sort puts them at the front, where
            // getInactiveParticle finds them quickly.
            particleList.Sort();
            
        }

        public void Update(GameTime gameTime, Camera3D camera)
        {
            foreach (Particle3D p in particleList)
            {
                // Passes this camera's vectors so each particle builds its billboard facing the
                // given camera.
                if (p.Alive)
                    p.Update(gameTime, camera.Center, camera.NormalizedUp, camera.NormalizedForward);
            }

            // CompareTo measures from Game1.Camera, not the camera passed in, so the draw order
            // follows the global camera.
            particleList.Sort();
        }

        //==========
        //>DRAW
        //==========

        public void Draw()
        {
            // A direct cast: if Game1.Camera is not a Camera3D, it throws InvalidCastException.
            Draw((Camera3D)Game1.Camera);
        }

        public void Draw(Camera3D camera)
        {
            // View and projection are set once per draw; the world matrix changes per particle
            // below.
            particleEffect.Parameters["View"].SetValue(camera.ViewMatrix);
            particleEffect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

            //Set Model Effects
            foreach (ModelMesh mesh in particleModel.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Buffers are bound once per mesh part and reused for every particle drawn
                    // with it.
                    Game1.Instance.GraphicsDevice.SetVertexBuffer(meshPart.VertexBuffer, meshPart.VertexOffset);
                    Game1.Instance.GraphicsDevice.Indices = meshPart.IndexBuffer;
                    meshPart.Effect = particleEffect;

                    foreach (Particle3D particle in particleList)
                    {
                        if (!particle.Alive)
                            continue;
                        
                        //Set Transforms and Texture UVs
                        particleEffect.Parameters["Opacity"].SetValue(particle.Alpha);
                        particleEffect.Parameters["TextureOffset"].SetValue(particle.UVCoords);
                        particleEffect.Parameters["World"].SetValue(particle.Transforms);

                        //Draw Shape
                        foreach (EffectPass pass in meshPart.Effect.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            // One indexed draw per live particle per pass, using the mesh part's
                            // full vertex and index range.
                            Game1.Instance.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0,
                                0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);                            
                        }
                    }
                }
            }  
        }
        
    }
}
