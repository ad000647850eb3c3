/*
 * Runs a stage with scrolling rain and cloud layers and a repeating chopper attack that drops a
 * missile onto a random point of the floor. Update moves the cosmetic offsets each frame. When
 * hazards are on, it also drives one cycle: wait a random time, fly the chopper in from x=-500,
 * release the missile as the chopper passes x=0, let it fall, then hold an explosion hazard at the
 * impact point for a while and restart the wait. Hazards sit parked at z=-1000 (or, for the
 * missile, at y=2500) while they are not in play, and Draw renders every layer from the offsets
 * Update computed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Avatar_Rumble_2.Util;

namespace Avatar_Rumble_2
{
    public class Arena_BleedManor : Arena
    {
        //Attack timing constants
        private const int CHOPPER_ATTACK_TIME_MIN = 10 * 1000;
        /// <summary>
        /// Waits come from Next(MIN, MAX), whose upper bound is exclusive, so each wait lasts 10000
        /// to 19999 ms.
        /// </summary>
        private const int CHOPPER_ATTACK_TIME_MAX = 20 * 1000;
        /// <summary>
        /// Milliseconds the explosion hazard stays at the impact point, counted down by elapsed
        /// game time.
        /// </summary>
        private const int EXPLOSION_DURATION = 1600;

        //Missile constants
        private const float MISSILE_FALL_SPEED = 15f / 23.4375f;

        //Sound constants
        private const int CHOPPER_NOISES_PER_SEC = 6;

        //Textures
        private Texture2D texture_arena;
        private Texture2D texture_rain;
        private Texture2D texture_chopper;

        //Models
        private Model model_arena;
        private Model model_skybox;
        private Model model_rainSheet;
        private Model model_cloudsB;
        private Model model_cloudsM;
        private Model model_cloudsF;
        private Model model_chopper;
        private Model model_missile;
        private Model model_explosion;

        //Offsets of rain layers
        private Vector2 vector_fastRainPosition = Vector2.Zero;
        private Vector2 vector_slowRainPosition = Vector2.Zero;

        //Offset of cloud layers
        private Vector2 vector_cloudsBPosition = new Vector2(10f, 0f);
        private Vector2 vector_cloudsMPosition = new Vector2(45f, 0f);
        private Vector2 vector_cloudsFPosition = Vector2.Zero;

        //Offset of chopper
        private Vector3 chopperCenter = new Vector3(-500f, 25f, -45f);
        /// <summary>
        /// Positive means counting down to the next attack. Once it reaches zero it is forced far
        /// negative so the flight branch runs, and only a missile impact sets it positive again.
        /// </summary>
        private int chopperWaitTimer = 0;

        //Explosion timer
        private int explosionTimer = 0;
        /// <summary>
        /// Random offset from -0.5 to 0.5, picked each frame and added to the explosion's drawn
        /// scale only; the hazard's radius is unchanged.
        /// </summary>
        private float explosionRadiusJitter = 0f;

        //Missile rotation
        private float missileRotY = 0;

        //Missile offset
        private Vector3 missileCenter = new Vector3(0f, 2500f, 0f);

        //Attacks
        private CollisionSphere_Hazard missileT;
        private CollisionSphere_Hazard missileM;
        private CollisionSphere_Hazard missileB;
        private CollisionSphere_Hazard explosion;

        //Sounds
        private int chopperNoiseTimer = 0;

        public Arena_BleedManor()
        {
            // The fields set here belong to the base Arena: music key, blast lines, camera stops
            // and the four spawn points.
            music = "Music_Bleed";

            //Blast Line
            blastLine_MinX = -155;
            // Blast lines span far wider than the camera stops, so a fighter can leave the visible
            // area before crossing one.
            blastLine_MaxX = 155;
            blastLine_MinY = -50;
            blastLine_MaxY = 150;

            //Camera stops
            cameraBounds_MinX = -22;
            cameraBounds_MaxX = 25;
            cameraBounds_MinY = -40;
            cameraBounds_MaxY = 150;

            //Spawn locations
            spawnLocations[0] = new Vector2(-64f, 15f);
            // Spawn points are mirrored in pairs about x=0, all at height 15 above the floor
            // solid.
            spawnLocations[1] = new Vector2(64f, 15f);
            spawnLocations[2] = new Vector2(-32f, 15f);
            spawnLocations[3] = new Vector2(32f, 15f);
        }

        //Get the arena's content

        protected override void loadContent()
        {
            //Textures
            texture_arena = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/BleedManor/manorUVs");
            // texture_chopper is also used to draw the missile and the explosion in Draw.
            texture_rain = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/BleedManor/1_houseFG_heavyRain");
            texture_chopper = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/BleedManor/chopperUVs");

            //Models
            model_arena = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_arena");
            model_skybox = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_skybox");
            model_rainSheet = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_rain");
            model_cloudsB = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_cloudsB");
            model_cloudsM = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_cloudsM");
            model_cloudsF = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_cloudsF");
            model_chopper = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_chopper");
            model_missile = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_missile");
            model_explosion = Game1.Instance.ContentDynamic.Load<Model>("Arenas/BleedManor/bleedManor_explosion");
        }

        //Create collision
        protected override void populateLevel()
        {
            //Floor
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(0f, -5f), new Vector2(400f, 10f));

            //Missiles
            missileT = AddHazard(3.0f, 5, 1.5f, new Vector2(1f, 1f), 1);
            // Every hazard starts at z=-1000, off the z=0 plane where impacts happen. The missiles
            // are then moved to missileCenter on the first Update.
            missileT.Teleport(new Vector3(0f, 0f, -1000f));
            missileM = AddHazard(3.0f, 5, 1.5f, new Vector2(-1f, 1f), 1);
            missileM.Teleport(new Vector3(0f, 0f, -1000f));
            missileB = AddHazard(3.0f, 5, 1.5f, new Vector2(1f, 1f), 1);
            missileB.Teleport(new Vector3(0f, 0f, -1000f));

            //Chopper timer
            chopperWaitTimer = Game1.RandomNumber.Next(CHOPPER_ATTACK_TIME_MIN, CHOPPER_ATTACK_TIME_MAX);

            //Explosion!
            explosion = AddHazard(25f, 30, 4.5f, Vector2.Zero, 5);
            explosion.Teleport(new Vector3(0f, 0f, -1000f));
        }

        //-Update and draw-

        public override void Update(GameTime gameTime)
        {
            //Rain offset
            vector_fastRainPosition.X += 3.00f;
            // Each rain offset wraps by 50, keeping X in [0,50) and Y in (-50,0]; for example, X
            // at 48 plus 3 gives 51, which wraps to 1.
            if (vector_fastRainPosition.X >= 50f) { vector_fastRainPosition.X -= 50f; }
            vector_fastRainPosition.Y -= 2.80f;
            if (vector_fastRainPosition.Y <= -50f) { vector_fastRainPosition.Y += 50f; }
            // The second rain layer scrolls slower and is drawn one unit deeper in z.
            vector_slowRainPosition.X += 2.20f;
            if (vector_slowRainPosition.X >= 50f) { vector_slowRainPosition.X -= 50f; }
            vector_slowRainPosition.Y -= 2.40f;
            if (vector_slowRainPosition.Y <= -50f) { vector_slowRainPosition.Y += 50f; }

            //Cloud offset
            vector_cloudsBPosition.X += 0.10f;
            // Cloud layers move only in X, at 0.1, 0.3 and 0.5 units per frame, each wrapping at
            // 75. Their speed is per frame, not per elapsed millisecond.
            if (vector_cloudsBPosition.X >= 75f) { vector_cloudsBPosition.X -= 75f; }
            vector_cloudsMPosition.X += 0.30f;
            if (vector_cloudsMPosition.X >= 75f) { vector_cloudsMPosition.X -= 75f; }
            vector_cloudsFPosition.X += 0.50f;
            if (vector_cloudsFPosition.X >= 75f) { vector_cloudsFPosition.X -= 75f; }

            //Spin missle
            missileRotY += MathHelper.ToRadians(2.5f);

            // With hazards off, the timers, missile fall and chopper all freeze. The missile
            // hitboxes below still follow missileCenter.
            if (Game1.HAZARDS_ON)
            {
                //Explosion movement
                explosionRadiusJitter = MathHelper.Lerp(-0.5f, 0.5f, (float)Game1.RandomNumber.NextDouble());
                if (explosionTimer > 0)
                {
                    // Timer decrements only while positive, so an idle zero timer never re-parks
                    // the explosion.
                    explosionTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (explosionTimer <= 0)
                    {
                        // When the explosion expires, the hazard goes back to z=-1000, though its
                        // model is still drawn there.
                        explosion.Teleport(new Vector3(0f, 0f, -1000f));
                    }
                }

                //Missile movement
                if (missileCenter.Y < 500f)
                {
                    //Missile falls
                    missileCenter.Y -= MISSILE_FALL_SPEED;

                    //Explosion!
                    if (missileCenter.Y <= 5f)
                    {
                        //Activate explosion effect
                        explosion.Teleport(new Vector3(missileCenter.X, missileCenter.Y, 0f));
                        // On impact the missile is reset to y=2500, which fails the below-500
                        // check and stops the fall until the chopper releases it again.
                        explosionTimer = EXPLOSION_DURATION;

                        //Boom!
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_bleed_missileBoom");

                        //Shake camera
                        Game1.Camera.Shake(4f, 0.925f);

                        //Remove missile
                        missileCenter.Y = 2500f;

                        //Start chopper timer
                        chopperWaitTimer = Game1.RandomNumber.Next(CHOPPER_ATTACK_TIME_MIN, CHOPPER_ATTACK_TIME_MAX);
                    }
                }

                //Wait to spawn chopper
                if (chopperWaitTimer > 0)
                {
                    // While waiting, the chopper is pinned at x=-500, which also snaps it back
                    // from x=500 after the previous pass.
                    chopperCenter.X = -500f;
                    chopperWaitTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    // The large negative value keeps the timer out of the positive branch. The
                    // else branch never decrements it.
                    if (chopperWaitTimer <= 0) { chopperWaitTimer = -999999999; }
                }
                else
                {
                    //Move chopper
                    if (chopperCenter.X < 0f)
                    {
                        // At 5 units per frame the chopper reaches x=0 after 100 frames. The
                        // release below fires only on that crossing frame, because afterwards X is
                        // at least 0 and the else-if branch takes over.
                        chopperCenter.X += 5f;
                        if (chopperCenter.X >= 0f)
                        {
                            // Setting y=125 puts the missile under the 500 gate so it starts
                            // falling. At 15/23.4375 = 0.64 units per frame it reaches y<=5 after
                            // 188 frames (125 - 0.64*188 = 4.68).
                            missileCenter.Y = 125f;
                            // Next(-64, 65) gives an integer x from -64 to 64 inclusive, the same
                            // span as the outer spawn points.
                            missileCenter.X = Game1.RandomNumber.Next(-64, 65);
                        }
                    }
                    else if (chopperCenter.X < 500)
                    {
                        // After the drop the chopper keeps flying and clamps at x=500, staying
                        // there until the impact restarts the wait.
                        chopperCenter.X += 5f;
                        if (chopperCenter.X >= 500f)
                            chopperCenter.X = 500f;
                    }
                }

                //Chopper noise!
                chopperNoiseTimer += gameTime.ElapsedGameTime.Milliseconds;
                // Integer division gives 1000/6 = 166 ms between noise checks. Resetting to 0
                // discards any overshoot.
                if (chopperNoiseTimer >= (1000 / CHOPPER_NOISES_PER_SEC))
                {
                    // The sound plays only when the chopper is within ±175 of the center, so it is
                    // silent while parked at -500 or 500.
                    chopperNoiseTimer = 0;

                    //Only play if chopper is around the arena
                    if (chopperCenter.X > -175f && chopperCenter.X < 175f)
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_bleed_heliFire");
                }
            }

            // Three hitboxes run along the missile, 8 units below, at and 8 units above its
            // center. They are moved every frame, even with hazards off.
            missileT.Teleport(new Vector3(
                missileCenter.X, missileCenter.Y - 8f, missileCenter.Z));
            missileM.Teleport(new Vector3(
                missileCenter.X, missileCenter.Y, missileCenter.Z));
            missileB.Teleport(new Vector3(
                missileCenter.X, missileCenter.Y + 8f, missileCenter.Z));

            // Base update runs after all hazards have been repositioned for this frame.
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws skybox, clouds, rain, chopper, missile, arena and explosion in that order, from
        /// the offsets Update set. The explosion model is drawn every frame at the hazard's center,
        /// scaled by its radius plus the jitter.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Draw skybox
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(
                model_skybox, Matrix.Identity, texture_arena);

            //Draw clouds layers
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(
                model_cloudsB,
                Matrix.CreateTranslation(new Vector3(
                    vector_cloudsBPosition.X, vector_cloudsBPosition.Y, 0f)),
                texture_arena);
            // Middle and front cloud layers share the arena texture and differ only in model and
            // offset.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(
                model_cloudsM,
                Matrix.CreateTranslation(new Vector3(
                    vector_cloudsMPosition.X, vector_cloudsMPosition.Y, 0f)),
                texture_arena);
            // Front cloud layer uses the fastest of the three offsets.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(
                model_cloudsF,
                Matrix.CreateTranslation(new Vector3(
                    vector_cloudsFPosition.X, vector_cloudsFPosition.Y, 0f)),
                texture_arena);

            //Draw rain layers
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_rainSheet,
                Matrix.CreateTranslation(new Vector3(
                    vector_fastRainPosition.X, vector_fastRainPosition.Y, 0f)),
                texture_rain);
            // The same rain sheet is drawn a second time, at the slow offset and z=1, giving two
            // layers from one model.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_rainSheet,
                Matrix.CreateTranslation(new Vector3(
                    vector_slowRainPosition.X, vector_slowRainPosition.Y, 1f)),
                texture_rain);

            //Chopper
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_chopper,
                Matrix.CreateScale(0.8f) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(-15f)) *
                Matrix.CreateTranslation(chopperCenter),
                texture_chopper);

            //Missile
            MIRIZO3DRenderHelper.DrawSRLModel_RimLight(
                model_missile,
                Matrix.CreateRotationY(missileRotY) * Matrix.CreateTranslation(missileCenter),
                texture_chopper);

            //Arena
            MIRIZO3DRenderHelper.DrawSRLModel_Basic(
                model_arena, Matrix.Identity, texture_arena);

            //Draw explosion
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_explosion,
                Matrix.CreateScale(
                    explosion.Radius + explosionRadiusJitter) *
                Matrix.CreateTranslation(explosion.Center),
                texture_chopper);

            // Base draw runs after every arena model.
            base.Draw(spriteBatch);
        }
    }
}
