/*
 * Holds the shared data for a fight stage: music name, four spawn points, camera bounds, a
 * blast-line rectangle and a registry of hazard spheres. Subclasses change the protected fields in
 * their own constructors and override the virtual hooks. The base constructor first sets default
 * blast lines and spawns. It then calls loadContent and populateLevel, and only then loads the
 * edge-indicator model. Because C# runs those overrides before the subclass constructor body, they
 * see base defaults such as music "Music_Silence". Draw only renders debug overlays: hazard
 * spheres and the four blast-line corners.
 */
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
    /// Concrete stages derive from this and fill in the values that other code reads through the
    /// public getters.
    /// </summary>
    public abstract class Arena
    {
        //===================
        //>FIELDS
        //===================
        //=======
        //>DEBUG
        //=======
        private bool DEBUG_DRAW_HAZARD_SPHERES = false;
        /// <summary>
        /// When set, Draw puts the edge-indicator model at each corner of the blast-line rectangle;
        /// the hazard-sphere flag above works the same way through DrawHazardSpheres.
        /// </summary>
        private bool DEBUG_DRAW_BLAST_LINES = false;

        //==========
        //>PROPERTIES
        //==========
        //>Music
        protected string music = "Music_Silence";

        //>Player Spawn Locations
        protected List<Vector2> spawnLocations = new List<Vector2>(4);
            
        //>Camera Bounds
        protected int cameraBounds_MinX = -160;
        /// <summary>
        /// Camera bounds are only stored here and handed out by the getters; nothing in this class
        /// reads them.
        /// </summary>
        protected int cameraBounds_MaxX = 160;
        protected int cameraBounds_MinY = -50;
        protected int cameraBounds_MaxY = 150;
        protected int cameraBounds_MinZ = 70;
        protected int cameraBounds_MaxZ = 160;

        //>North-South Center of the Level
        protected Vector2 arenaCenter = new Vector2(0,32); 

        //>Blast Line Locations (Square)
        protected int blastLine_MinX = -250;
        /// <summary>
        /// The constructor replaces these initial values, so a stage that sets nothing ends up with
        /// -160..160 on X and -50..150 on Y.
        /// </summary>
        protected int blastLine_MaxX = 250;
        protected int blastLine_MinY = -200;
        protected int blastLine_MaxY = 200;

        //Function Model Data
        private Model model_edgeIndicator;
         
        //==========
        //>METHODS
        //==========
        //================
        //>INITIALIZATION
        //================
        public Arena()
        {
            //Default Blastline Way
            blastLine_MinX = -160;
            // These defaults match the default camera X and Y bounds.
            blastLine_MaxX = 160;
            blastLine_MinY = -50;
            blastLine_MaxY = 150;        
                        
            //Default Spawn Locations
            spawnLocations.Add(new Vector2(0, 20));
            // Exactly four entries are added so subclasses can overwrite spawnLocations[0] through
            // [3] by index; an index of 4 or more would throw on a List.
            spawnLocations.Add(new Vector2(0, 20));
            spawnLocations.Add(new Vector2(0, 20));
            spawnLocations.Add(new Vector2(0, 20));

            //Load the world
            loadContent();
            // These virtual calls reach the subclass overrides before the subclass constructor
            // body has run, so the overrides must not depend on fields that body sets.
            populateLevel();

            //Load function models
            model_edgeIndicator = Game1.Instance.Content.Load<Model>("Debug/debug_edgeIndicator");
        }

         //======================
        //>PROPERTIES
        //======================

        public List<Vector2> SpawnLocations
        {
            // Returns the live list, not a copy, so callers can change the spawn points.
            get { return spawnLocations; }
        }

        public string Music
        {
            get { return music; }
        }

        public int CameraBounds_MinX
        {
            get { return cameraBounds_MinX; }
        }

        public int CameraBounds_MaxX
        {
            get { return cameraBounds_MaxX; }
        }

        public int CameraBounds_MinY
        {
            get { return cameraBounds_MinY; }
        }

        public int CameraBounds_MaxY
        {
            get { return cameraBounds_MaxY; }
        }

        public int CameraBounds_MinZ
        {
            get { return cameraBounds_MinZ; }
        }

        public int CameraBounds_MaxZ
        {
            get { return cameraBounds_MaxZ; }
        }

        public Vector2 ArenaCenter
        {
            get { return arenaCenter; }
        }

        public int BlastLine_MinX
        {
            get { return blastLine_MinX; }
        }

        public int BlastLine_MaxX
        {
            get { return blastLine_MaxX; }
        }

        public int BlastLine_MinY
        {
            get { return blastLine_MinY; }
        }

        public int BlastLine_MaxY
        {
            get { return blastLine_MaxY; }
        }


        //===================
        //>CONTENT
        //===================

        protected virtual void loadContent()
        {
        }

        /// <summary>
        /// Hook for building collision geometry; it runs once, straight after loadContent, from the
        /// constructor.
        /// </summary>
        protected virtual void populateLevel()
        {
        }

        //===================
        //>UPDATE/DRAW
        //===================

        public virtual void Reset()
        {
        }

        /// <summary>
        /// The base version does nothing; overrides still call it so the chain stays intact.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Only debug drawing happens here; subclasses draw their scenery and then call this so the
        /// overlays land on top.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (DEBUG_DRAW_HAZARD_SPHERES)
                DrawHazardSpheres();         


            if (DEBUG_DRAW_BLAST_LINES)
            {
                // Four markers, one per corner: (MinX,MinY), (MaxX,MinY), (MinX,MaxY),
                // (MaxX,MaxY), each pushed to Z = -10.
                MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_edgeIndicator, Matrix.CreateTranslation(new Vector3(
                    BlastLine_MinX, BlastLine_MinY, -10)), Game1.EmptyTexture);
                MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_edgeIndicator, Matrix.CreateTranslation(new Vector3(
                    BlastLine_MaxX, BlastLine_MinY, -10)), Game1.EmptyTexture);
                MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_edgeIndicator, Matrix.CreateTranslation(new Vector3(
                    BlastLine_MinX, BlastLine_MaxY, -10)), Game1.EmptyTexture);
                MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_edgeIndicator, Matrix.CreateTranslation(new Vector3(
                    BlastLine_MaxX, BlastLine_MaxY, -10)), Game1.EmptyTexture);
            }
        }

        //====================
        //>HAZARD MANAGEMENT
        //====================

        private List<CollisionSphere_Hazard> sphereCollection_Hazard = new List<CollisionSphere_Hazard>();

        /// <summary>
        /// Exposes the live registry, so sphere positions and membership can be changed from
        /// outside.
        /// </summary>
        public List<CollisionSphere_Hazard> SphereCollection_AllHazards
        {
            get { return sphereCollection_Hazard; }
        }

        /// <summary>
        /// Empties the registry; spheres a caller still holds are no longer drawn by
        /// DrawHazardSpheres.
        /// </summary>
        protected void ClearAllHazards()
        {
            sphereCollection_Hazard.Clear();
        }

        /// <summary>
        /// Builds a sphere, sets its damage, knockback, launch direction and hit-lag frames,
        /// registers it and returns it so the caller keeps a handle on the registered instance.
        /// </summary>
        protected CollisionSphere_Hazard AddHazard(float radius, int damage, float knockback,
            Vector2 launchVector, int hitLagFrames)
        {
            CollisionSphere_Hazard hazard_Sphere = new CollisionSphere_Hazard(radius);
            hazard_Sphere.SetParameters_Hazard(radius, damage, knockback, launchVector, hitLagFrames);

            sphereCollection_Hazard.Add(hazard_Sphere);

            return hazard_Sphere;                       
        }

        public void DrawHazardSpheres()
        {           
            // Draws in the order the spheres were added.
            foreach (CollisionSphere_Hazard hazard in SphereCollection_AllHazards)
                hazard.Draw();
        }
    }
}
