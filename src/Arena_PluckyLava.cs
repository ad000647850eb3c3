/*
 * Runs a lava arena with three solid platforms and a wide lava hazard volume that rises and sinks
 * on random timers. populateLevel places the platforms, creates the hazard at the low height and
 * sets a random wait. Update counts that wait down; when it runs out, it shakes the camera, plays
 * warnings and moves the hazard down to the low height or up to one of two raised heights. When
 * the hazard passes its goal, it is snapped there, stopped and given a new wait. Embers and the
 * drawn lava plane both follow the hazard's top edge, so populateLevel must run before Update or
 * Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Rumble_2
{
    public class Arena_PluckyLava : Arena
    {
        // Fallen
        private const float LAVA_Y_LOW = -20.0f;
        // Main Platform
        private const float LAVA_Y_MED = -2.0f;
        // Hi Platform
        private const float LAVA_Y_HI = 10.0f;
        // Rising
        private const float LAVA_RAISE_SPEED = 0.025f;
        // Sinking
        private const float LAVA_SINK_SPEED = 0.05f;

        /// <summary>
        /// Wait in milliseconds before lava at the low height moves; Random.Next excludes the upper
        /// bound, so the wait is 16000 to 31999 ms.
        /// </summary>
        private const int LAVA_WAIT_TIME_MIN = 16000;
        private const int LAVA_WAIT_TIME_MAX = 32000;

        /// <summary>
        /// Gives an ember interval of 1000 / 8 = 125 ms by integer division.
        /// </summary>
        private const int EMBERS_PER_SECOND = 8;

        private Texture2D texture_arena;
        private Model model_arena;
        private Model model_deco;
        private Model model_lavaPlane;
        private Model model_skybox;

        private BlockingVolume_HazardVolume hazard_lava;

        /// <summary>
        /// Y-axis spin of the lava plane, advanced by a fixed step on each Update call rather than
        /// by elapsed time.
        /// </summary>
        private float lavaRotation = 0.0f;
        private float lavaDesiredY = LAVA_Y_LOW;
        /// <summary>
        /// A positive value counts down to the next move; a large negative value marks a move in
        /// progress, so the countdown branch is skipped.
        /// </summary>
        private float lavaWaitTimer = 0.0f;
        
        private int emberTimer = 0;

        public Arena_PluckyLava()
            : base()
        {
            music = "Music_Lava";

            // These represent the four sides of the arena for the blast lines
            blastLine_MinX = -165;
            blastLine_MaxX = 165;
            blastLine_MinY = -50;
            blastLine_MaxY = 135;

            // Camera boundaries
            cameraBounds_MinX = -32;
            cameraBounds_MaxX = 32;
            cameraBounds_MinY = -40;
            cameraBounds_MaxY = 150;

            // This is the center coordinate of the arena which would send
            // the knockback direction straight upwards
            arenaCenter = new Vector2(0, 50);

            // Spawn locations X and Y as 2D Vectors
            spawnLocations[0] = new Vector2(-55, 25);
            spawnLocations[1] = new Vector2(55, 40);
            spawnLocations[2] = new Vector2(-10, 15);
            spawnLocations[3] = new Vector2(10, 15);
        }

        protected override void loadContent()
        {
            // Load any textures
            texture_arena = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/PluckyLava/lavaUVs");

            // Load any models
            model_arena = Game1.Instance.ContentDynamic.Load<Model>("Arenas/PluckyLava/pluckyLava_mainArena");
            model_deco = Game1.Instance.ContentDynamic.Load<Model>("Arenas/PluckyLava/pluckyLava_decoSpikes");
            model_lavaPlane = Game1.Instance.ContentDynamic.Load<Model>("Arenas/PluckyLava/pluckyLava_lavaPlane");
            model_skybox = Game1.Instance.ContentDynamic.Load<Model>("Arenas/PluckyLava/pluckyLava_skyBox");
        }

        protected override void populateLevel()
        {
            // Add in the surface
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(-55, -4), new Vector2(36, 32));
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(0, -10), new Vector2(36, 20));
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(55, 2), new Vector2(36, 44));

            // Reset the lava timer
            lavaWaitTimer = Game1.RandomNumber.Next(LAVA_WAIT_TIME_MIN, LAVA_WAIT_TIME_MAX);
            // Matches the height the hazard is created at, so after the first wait the lava rises.
            lavaDesiredY = LAVA_Y_LOW;

            // Add in the hazard
            hazard_lava = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(0, LAVA_Y_LOW),
                                                                             new Vector2(400, 20));
        }

        public override void Update(GameTime gameTime)
        {
            // Logic for the lava
            lavaRotation += MathHelper.ToRadians(LAVA_SINK_SPEED);

            if (Game1.HAZARDS_ON)
            {
                if (lavaWaitTimer > 0.0f)
                {
                    // Holds the hazard still for the whole wait.
                    hazard_lava.Velocity = Vector3.Zero;
                    // ElapsedGameTime.Milliseconds is only the millisecond component, which equals
                    // the full elapsed time only for steps under one second.
                    lavaWaitTimer -= gameTime.ElapsedGameTime.Milliseconds;

                    if (lavaWaitTimer <= 0.0f)
                    {
                        Game1.Camera.Shake(2.0f, 0.98f);
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_lava_warning1");
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_lava_warning2");
                        
                        // Keeps the timer far below zero until a finished move sets a fresh wait.
                        lavaWaitTimer = -1000000000.0f;

                        // -10 lies between the low height (-20) and the medium height (-2), so
                        // lava at either raised height sinks and lava at the low height rises.
                        if (hazard_lava.Center.Y > -10.0f)
                        {
                            lavaDesiredY = LAVA_Y_LOW;
                            hazard_lava.Velocity = new Vector3(0, -LAVA_SINK_SPEED, 0);
                        }
                        else
                        {
                            hazard_lava.Velocity = new Vector3(0, LAVA_RAISE_SPEED, 0);
                            // Next(0, 2) returns 0 or 1, so each raised height is picked about
                            // half the time.
                            if (Game1.RandomNumber.Next(0, 2) == 0)
                                lavaDesiredY = LAVA_Y_MED;
                            else
                                lavaDesiredY = LAVA_Y_HI;
                        }
                    }
                }

                // Cheap logic to see if the lava has finished it's anim
                if (hazard_lava.Velocity.Y < 0.0f)
                {
                    // The hazard can move past the goal, so it is clamped back to exactly the low
                    // height before the long wait restarts.
                    if (hazard_lava.Center.Y < LAVA_Y_LOW)
                    {
                        lavaWaitTimer = Game1.RandomNumber.Next(LAVA_WAIT_TIME_MIN, LAVA_WAIT_TIME_MAX);
                        hazard_lava.Center = new Vector3(0, LAVA_Y_LOW, 0);
                        hazard_lava.Velocity = Vector3.Zero;
                    }
                }

                if (hazard_lava.Velocity.Y > 0.0f)
                {
                    if (hazard_lava.Center.Y > lavaDesiredY)
                    {
                        // Raised lava waits a shorter 4000 to 7999 ms before it sinks again.
                        lavaWaitTimer = Game1.RandomNumber.Next(4000, 8000);
                        hazard_lava.Center = new Vector3(0, lavaDesiredY, 0);
                        hazard_lava.Velocity = Vector3.Zero;
                    }
                }
            }

            // Embers
            emberTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Resetting to zero rather than subtracting 125 drops any surplus time, so each call
            // spawns at most one ember.
            if (emberTimer >= (1000 / EMBERS_PER_SECOND))
            {
                emberTimer = 0;

                // Embers start on the hazard's top edge, with X from -150 to 149 and Z from -35 to
                // 34, and drift upward at 0.1 to 0.9.
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(
                    new Vector3(Game1.RandomNumber.Next(-150, 150), hazard_lava.MaxY, Game1.RandomNumber.Next(-35, 35)),
                    Game1.RandomNumber.Next(1, 5),
                    new Vector3(0, Game1.RandomNumber.Next(1, 10) * 0.1f, 0),
                    Game1.RandomNumber.Next(400, 800),
                    1.0f, 0.0f, 0.0f, 0.0f, 1.0f, 2, 3);
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_arena, Matrix.Identity, texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_deco, Matrix.Identity, texture_arena);

            // The plane is rotated first and then moved to the hazard's top edge, so it spins in
            // place and the lava players see matches the volume that hurts them.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_lavaPlane, Matrix.CreateRotationY(lavaRotation) *
                                                                  Matrix.CreateTranslation(new Vector3(0, hazard_lava.MaxY, 0)), texture_arena);

            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_skybox, Matrix.Identity, texture_arena);

            base.Draw(spriteBatch);
        }
    }
}
