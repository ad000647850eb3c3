/*
 * Builds an arena with fixed blocking volumes and two platforms that, when hazards are on, move up
 * and down between two heights and pause for a random time at each end. The constructor sets the
 * blast lines, camera bounds and spawn points. loadContent picks a day or night music track at
 * random and the matching texture. populateLevel creates the blocking volumes that Update and Draw
 * later use. Update runs each moving block as a small cycle of waiting and travelling, and Draw
 * places a block model at each moving volume's center before handing off to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Avatar_Rumble_2
{
    public class Arena_GrappleMountain : Arena
    {
        /// <summary>
        /// These are the travel limits for a moving block's center Y. A block travelling up is
        /// snapped back to 24 once it passes it, and a block travelling down is snapped back to
        /// -64.
        /// </summary>
        private const int MOVING_BLOCKS_MAX_HEIGHT = 24;
        private const int MOVING_BLOCKS_MIN_HEIGHT = -64;
        /// <summary>
        /// This is the vertical speed given to a block's Velocity when its wait ends. Its sign sets
        /// the direction.
        /// </summary>
        private const float MOVING_BLOCKS_SPEED = 0.2f;
        /// <summary>
        /// These are the bounds for the random pause at each end of travel. Random.Next excludes
        /// the upper bound, so a pause lasts 2500 to 9999 ms.
        /// </summary>
        private const int MOVING_BLOCKS_WAIT_TIME_MIN = 2500;//in milliseconds
        private const int MOVING_BLOCKS_WAIT_TIME_MAX = 10000;//in milliseconds

        //LEVEL SPECIFIC ASSETS
        private Texture2D texture_day;
        private Texture2D texture_night;
        /// <summary>
        /// Every model in this arena is drawn with this texture. loadContent sets it to either the
        /// day texture or the night texture.
        /// </summary>
        private Texture2D levelTexture;

        private Model model_arena;
        private Model model_skybox;
        private Model model_blueBlock;
        private Model model_blockEyes;
        private Model model_clouds;

        //BLOCKS ARE BLOCKING VOLUMES
        private BlockingVolume_Solid blockL;
        private BlockingVolume_Solid blockR;
        //EACH BLOCK HAS A "TIMER" THAT GETS US TO STOP ON EACH SIDE
        private int blockWaitTimerL = 0;
        private int blockWaitTimerR = 0;

        //GRAPPLE MOUNTAIN
        public Arena_GrappleMountain()
        {
            blastLine_MinX = -145;
            blastLine_MaxX = 145;
            blastLine_MinY = -50;
            blastLine_MaxY = 150;

            cameraBounds_MinX = -16;
            cameraBounds_MaxX = 16;
            cameraBounds_MinY = -20;
            cameraBounds_MaxY = 150;

            arenaCenter = new Vector2(0, 26);

            //SPAWN LOCATIONS
            if (Game1.HAZARDS_ON)
            {
                spawnLocations[0] = new Vector2(-30, 25);
                spawnLocations[1] = new Vector2(7.5f, 15);
                spawnLocations[2] = new Vector2(-7.5f, 25);
                spawnLocations[3] = new Vector2(30, 15);
            }
            else
            {
                spawnLocations[0] = new Vector2(-20, 25);
                spawnLocations[1] = new Vector2(20, 15);
                spawnLocations[2] = new Vector2(-64, 35);
                spawnLocations[3] = new Vector2(64, 35);
            }
        }

        protected override void loadContent()
        {
            //OVERRIDE THE DEFAULT MUSIC ONCE WE'VE LOADED IT!
            if (Game1.RandomNumber.Next(0, 2) == 0)
                music = "Music_Grapple_Day";
            else
                music = "Music_Grapple_Night";

            //LEVEL SPECIFIC ASSETS
            texture_day = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GrappleMountain/mountainUVs_day");
            texture_night = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GrappleMountain/mountainUVs_night");

            model_arena = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GrappleMountain/grappleMountain_arena");
            model_blueBlock = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GrappleMountain/grappleMountain_blueBlock");
            model_blockEyes = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GrappleMountain/grappleMountain_blockEyes");
            model_clouds = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GrappleMountain/grappleMountain_clouds");
            model_skybox = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GrappleMountain/grappleMountain_skybox");

            // The texture follows the track. Only a Music value equal to the day track name gives
            // the day texture; any other value gives the night texture.
            if (Music == "Music_Grapple_Day")
                levelTexture = texture_day;
            else
                levelTexture = texture_night;
        }

        protected override void populateLevel()
        {
            //INIT MOVING BLOCKS
            blockL = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(-65, 10), new Vector2(20, 10));
            blockR = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(65, 10), new Vector2(20, 10));
            //START VALUE FOR WAITING TIMER
            blockWaitTimerL = 3200;
            blockWaitTimerR = 3200;

            //INIT I-BAR VOXEL PIECE
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(20, -5), new Vector2(40, 10));

            //INIT INV-L VOXEL PIECE
            BlockingVolume_Solid invL = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(
                new Vector2(-20, 0), new Vector2(40, 20));
            // Only this piece has its right-side blocker turned off; the other three volumes keep
            // their defaults.
            invL.DisableBlocker_Right();
        }

        public override void Update(GameTime gameTime)
        {
            // Each block is either waiting (timer above 0, velocity held at zero) or travelling
            // (timer at 0). With hazards off none of this runs, so block velocities are never set
            // here.
            if (Game1.HAZARDS_ON)
            {
                //MOVING BLOCK UPDATING
                //2 BLOCKS, INCLUDE WAIT TIME FOR THEIR PING PONGING.
                if (blockWaitTimerL > 0)
                {
                    blockL.Velocity = Vector3.Zero;
                    // For frames shorter than a second this is the whole frame time, so at 60 fps
                    // about 16 ms comes off the timer on each call.
                    blockWaitTimerL -= gameTime.ElapsedGameTime.Milliseconds;
                    if (blockWaitTimerL <= 0)
                    {
                        // Clamping the timer to 0 marks the block as travelling. The direction
                        // depends on which side of 0 the block waited on: waiting at 24 gives a
                        // speed of -0.2 (down), and waiting at -64 gives 0.2 (up).
                        blockWaitTimerL = 0;
                        if (blockL.Center.Y > 0)
                            blockL.Velocity = new Vector3(0, -MOVING_BLOCKS_SPEED, 0);
                        else
                            blockL.Velocity = new Vector3(0, MOVING_BLOCKS_SPEED, 0);
                    }
                }
                else
                {
                    // These checks run only while the block is travelling. Passing a limit snaps
                    // the center back to it, stops the block and starts a new random pause. For
                    // example, a block going down passes -64, is set to -64, waits 2500 to 9999
                    // ms, and then goes up because -64 is not above 0.
                    if (blockL.Center.Y > MOVING_BLOCKS_MAX_HEIGHT)
                    {
                        blockL.Velocity = Vector3.Zero;
                        blockL.Center = new Vector3(blockL.Center.X, MOVING_BLOCKS_MAX_HEIGHT, 0);
                        blockWaitTimerL = Game1.RandomNumber.Next(MOVING_BLOCKS_WAIT_TIME_MIN, MOVING_BLOCKS_WAIT_TIME_MAX);
                    }
                    if (blockL.Center.Y < MOVING_BLOCKS_MIN_HEIGHT)
                    {
                        blockL.Velocity = Vector3.Zero;
                        blockL.Center = new Vector3(blockL.Center.X, MOVING_BLOCKS_MIN_HEIGHT, 0);
                        blockWaitTimerL = Game1.RandomNumber.Next(MOVING_BLOCKS_WAIT_TIME_MIN, MOVING_BLOCKS_WAIT_TIME_MAX);
                    }
                }

                // The right block uses the same logic with its own timer. Because each pause is
                // random on its own, the two blocks fall out of step.
                if (blockWaitTimerR > 0)
                {
                    blockR.Velocity = Vector3.Zero;
                    blockWaitTimerR -= gameTime.ElapsedGameTime.Milliseconds;
                    if (blockWaitTimerR <= 0)
                    {
                        blockWaitTimerR = 0;
                        if (blockR.Center.Y > 0)
                            blockR.Velocity = new Vector3(0, -MOVING_BLOCKS_SPEED, 0);
                        else
                            blockR.Velocity = new Vector3(0, MOVING_BLOCKS_SPEED, 0);
                    }
                }
                else
                {
                    if (blockR.Center.Y > MOVING_BLOCKS_MAX_HEIGHT)
                    {
                        blockR.Velocity = Vector3.Zero;
                        blockR.Center = new Vector3(blockR.Center.X, MOVING_BLOCKS_MAX_HEIGHT, 0);
                        blockWaitTimerR = Game1.RandomNumber.Next(MOVING_BLOCKS_WAIT_TIME_MIN, MOVING_BLOCKS_WAIT_TIME_MAX);
                    }
                    if (blockR.Center.Y < MOVING_BLOCKS_MIN_HEIGHT)
                    {
                        blockR.Velocity = Vector3.Zero;
                        blockR.Center = new Vector3(blockR.Center.X, MOVING_BLOCKS_MIN_HEIGHT, 0);
                        blockWaitTimerR = Game1.RandomNumber.Next(MOVING_BLOCKS_WAIT_TIME_MIN, MOVING_BLOCKS_WAIT_TIME_MAX);
                    }
                }
            }

            // The base update runs after this frame's block velocities are set.
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The skybox and clouds are drawn unlit, and the arena and blocks with basic shading.
            // All of them use the one day or night texture.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_skybox, Matrix.Identity, levelTexture);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_clouds, Matrix.Identity, levelTexture);
            MIRIZO3DRenderHelper.DrawSRLModel_Basic(model_arena, Matrix.Identity, levelTexture);

            // Each block's body and eyes are drawn at its blocking volume's center, so the visuals
            // follow the collision volumes as Update moves them.
            MIRIZO3DRenderHelper.DrawSRLModel_Basic(model_blueBlock, Matrix.CreateTranslation(blockL.Center), levelTexture);
            MIRIZO3DRenderHelper.DrawSRLModel_Basic(model_blockEyes, Matrix.CreateTranslation(blockL.Center), levelTexture);
            MIRIZO3DRenderHelper.DrawSRLModel_Basic(model_blueBlock, Matrix.CreateTranslation(blockR.Center), levelTexture);
            MIRIZO3DRenderHelper.DrawSRLModel_Basic(model_blockEyes, Matrix.CreateTranslation(blockR.Center), levelTexture);

            base.Draw(spriteBatch);
        }
    }
}
