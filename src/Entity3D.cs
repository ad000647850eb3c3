/*
 * Base for every entity that is an axis-aligned box, described by a centre and full dimensions.
 * Update clamps velocity on each axis to ±30, adds gravity scaled by weight and moves the centre
 * by velocity. If collidesWithEntities is set, it then resolves overlaps with each relevant active
 * entity in the factory and rebuilds the translation matrix. checkForCollisions returns a push
 * along a single axis. onCollision applies that push and marks the entity grounded when it lands.
 * The constructor calls the virtual Initialize and loadContent, so their overrides run before
 * derived constructor bodies.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Avatar_Rumble_2
{
    /// <summary>
    /// Derived classes widen behaviour through the virtual isRelevant, onCollision,
    /// updateTransforms and Draw hooks.
    /// </summary>
    public abstract class Entity3D
    {
        //==========
        //>CONSTANT
        //==========

        private const int MAX_VELOCITY = 30;

        //=========
        //>GENERAL
        //=========
        //>RenderModel
        protected Model entityModel = Game1.CubeModel;
        /// <summary>
        /// The default look is the shared cube model with the empty texture.
        /// </summary>
        protected Texture2D entityTexture = Game1.EmptyTexture;
        
        //>Pertinent
        protected bool alive = false;
        protected Vector3 center = Vector3.Zero;
        /// <summary>
        /// Full extents, not half-extents; the Min/Max getters subtract or add half of each.
        /// </summary>
        protected Vector3 dimensions = Vector3.One;
        protected Vector3 velocity = Vector3.Zero;

        //>Interactivity
        protected float weight = 0;
        /// <summary>
        /// Cleared at the start of every live Update and set again only by onCollision, so it is
        /// true only during a frame in which a landing push happened.
        /// </summary>
        protected bool onGround = false;
        /// <summary>
        /// False by default; without it Update moves the entity but skips collideWithEntities
        /// entirely.
        /// </summary>
        protected bool collidesWithEntities = false;
        
        //>Transforms
        protected Matrix transforms = Matrix.Identity;      
        
        //>Miscellaneous
        Vector3 helperVector = Vector3.Zero;

        /// <summary>
        /// Colour used only by DrawCollisionObjects.
        /// </summary>
        protected Color drawColour = Color.White;

        //==========================
        //>INITIALIZATION/INITIAL
        //>LOADCONTENT
        //==========

        public Entity3D()
        {
            // Initialize sets alive to true, so every constructed entity starts alive even though
            // the field starts false.
            Initialize();
            loadContent();
        }

        //==============
        //>PROPERTIES
        //==============

        public Model EntityModel
        {
            get { return entityModel; }
        }

        public Texture2D EntityTexture
        {
            get { return entityTexture; }
        }

        public bool Alive
        {
            get { return alive; }
        }

        public Vector3 Center
        {
            get { return center; }
            set { center = value; }
        }

        public Vector3 Dimensions
        {
            get { return dimensions; }
        }

        public float MinX
        {
            // Example: centre X 10 with width 4 gives MinX 8 and MaxX 12; the other axes work the
            // same way.
            get { return Center.X - dimensions.X/2; }  
        }

        public float MaxX
        {
            get { return Center.X + dimensions.X/2; }  
        }

        public float MinY
        {
            get { return Center.Y - dimensions.Y/2; }  
        }

        public float MaxY
        {
            get { return Center.Y + dimensions.Y/2; }  
        }

        public float MinZ
        {
            get { return Center.Z - dimensions.Z/2; }  
        }

        public float MaxZ
        {
            get { return Center.Z + dimensions.Z/2; }  
        }

        public Vector3 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public float Weight
        {
            get { return weight; }
        }

        public bool OnGround
        {
            get { return onGround; }
        }

        public bool CollidesWithEntities
        {
            get { return collidesWithEntities; }
        }


        //================
        //>METHODS
        //===================
        //>INITIALIZATION
        //===================

        public virtual void Initialize()
        {
            velocity = Vector3.Zero;

            alive = true;
        }


        //===================
        //>ASSET MANAGEMENT
        //===================
        protected virtual void loadContent()
        {           
        }

        //===================
        //>UPDATE
        //===================
        public void Move(Vector3 adjustment)
        {
            center += adjustment;  
        }

        public virtual void Update(GameTime gameTime)
        {
            // Dead entities neither move nor rebuild their transforms.
            if (!Alive)
                return;
                       
            //Cap velocity
            if (velocity.X > MAX_VELOCITY)
            {
                // Clamping happens before gravity is added, so after this update velocity can
                // exceed ±30 by GRAVITY*weight; the next update clamps it again.
                velocity.X = MAX_VELOCITY;  
            }
            else if (velocity.X < -MAX_VELOCITY)
            {
                velocity.X = -MAX_VELOCITY;
            }
            if (velocity.Y > MAX_VELOCITY) 
            {
                velocity.Y = MAX_VELOCITY;
            }
            else if (velocity.Y < -MAX_VELOCITY)
            {
                velocity.Y = -MAX_VELOCITY;
            }
            if (velocity.Z > MAX_VELOCITY)
            {
                velocity.Z = MAX_VELOCITY;
            }
            else if (velocity.Z < -MAX_VELOCITY)
            {
                velocity.Z = -MAX_VELOCITY;
            }

            //Physical forces
            onGround = false;
            // Velocity and gravity are per call, not per second; gameTime is not used. A weight of
            // 0 means no gravity.
            velocity += Game1.GRAVITY * weight;
            center += velocity;

            // Collision runs after the move, so overlaps are fixed against the new position.
            if (collidesWithEntities)
                collideWithEntities();      

            //Other updates
            updateTransforms();
        }

        public Matrix Transforms
        {
            get { return transforms; }
        }

        protected virtual void updateTransforms()
        {
            // Only translation goes into the matrix; dimensions are applied separately when the
            // collision cube is drawn.
            transforms = Matrix.CreateTranslation(Center);
        }

        protected virtual bool isRelevant(Entity3D entity)
        {
            //Default: only collides with alive entities, and never itself
            if (!entity.Alive || entity == this)
                return false;

            // Dead entities and the entity itself are skipped; overrides can narrow this further.
            return true;
        }

        protected virtual void collideWithEntities()
        {            
            Vector3 adjVector;

            // Each push moves this entity before the next check, so later entities are tested
            // against the position already corrected.
            foreach (Entity3D e in MIRIZOEntityFactory.ActiveEntities)
            {    
                //Base within-bounds check
                if (!isRelevant(e))
                {
                    continue;
                }

                adjVector = checkForCollisions(e);
                // A zero result means no overlap: with the strict checks below, an overlap always
                // gives a non-zero push.
                if (adjVector != Vector3.Zero)
                    onCollision(e, adjVector);
            }
        }

        protected Vector3 checkForCollisions(Entity3D other)
        {
            //AABB Check
            helperVector = Vector3.Zero;
            // Strict comparisons mean boxes whose faces only touch do not count as overlapping.
            if (MinX < other.MaxX &&
                    MaxX > other.MinX &&
                    MinY < other.MaxY &&
                    MaxY > other.MinY &&
                    MinZ < other.MaxZ &&
                    MaxZ > other.MinZ)
            {


                float distance;
                float newdistance = 0;

                //X check
                if (Center.X < other.Center.X)
                    distance = other.MinX - MaxX;
                else
                    distance = other.MaxX - MinX;
                // The signed push that separates the boxes on X. Example: this box at X 0 with
                // width 10 (MaxX 5) and the other at X 8 with width 10 (MinX 3) gives 3 - 5 = -2,
                // moving this box 2 to the left.
                newdistance = distance;

                    //By default, move X
                helperVector.X = 1;
                helperVector.Y = 0;
                helperVector.Z = 0;
               

                //Y check
                if (Center.Y < other.Center.Y)
                    distance = other.MinY - MaxY;
                else
                    distance = other.MaxY - MinY;

                // Y wins unless it is at least 1 unit deeper than X. Example: X push 2 and Y push
                // 2.5 picks Y, since 2.5 < 3. This leans toward vertical resolution, which lets
                // landings happen.
                if (Math.Abs(distance) < (Math.Abs(newdistance) + 1f))
                {                   
                    newdistance = distance;
                    helperVector.X = 0;
                    helperVector.Y = 1;
                    helperVector.Z = 0;
                }
                

                //Z check
                if (Center.Z < other.Center.Z)
                    distance = other.MinZ - MaxZ;
                else
                    distance = other.MaxZ - MinZ;

                // Z has no such margin and replaces the current choice only when it is strictly
                // shallower.
                if (Math.Abs(distance) < Math.Abs(newdistance))
                {                    
                    newdistance = distance;
                    helperVector.X = 0;
                    helperVector.Y = 0;
                    helperVector.Z = 1;
                }

               

                // Scales the unit axis by the signed depth, so the push always lies along exactly
                // one axis.
                helperVector *= newdistance;
                return helperVector;
            }
            else
                return helperVector;
                 
        }

        protected virtual void onCollision(Entity3D other, Vector3 adjVector)
        {
            //<== Default behaviour to grounding entities when landed on top
            if (Velocity.Y < 0 && adjVector.Y > 0)
            {
                // Grounded only while falling and being pushed upward; velocity is left as it is
                // here.
                onGround = true;
            }            
            // Applies the full push, which moves this entity just clear of the other box on the
            // chosen axis.
            Move(adjVector);
        }
        
        //================
        //LDRAW
        //================

        public virtual void Draw()
        {
            // With the global debug flag on, the collision box is drawn; otherwise the base Draw
            // draws nothing.
            if (Game1.DEBUG_DRAW_WORLD_COLLISION_MODELS)
                DrawCollisionObjects();
        }

        public virtual void DrawCollisionObjects()
        {
            // Draws the shared cube scaled to Dimensions at Center, tinted with drawColour.
            MIRIZO3DRenderHelper.DrawCollisionModel(Game1.CubeModel, Center, Dimensions, drawColour);
        }
    }
}
