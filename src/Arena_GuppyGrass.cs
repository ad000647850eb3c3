/*
 * Runs an arena whose background animates, with two semi-solid clouds, a solid ground and a
 * recurring stampede hazard. After a random wait of 10 to 20 seconds, a warning sound plays and a
 * guppy hazard crosses from x = -300 to past x = 400. Three kitty hazards trail it at fixed
 * distances and bounce on its height. When the guppy leaves, it is parked far away and a new wait
 * is drawn. Two millisecond timers in Update cycle the background textures and the guppy and kitty
 * textures, which Draw then renders at the hazards' centres. Update and Draw use the clouds and
 * hazards made in populateLevel and the assets loaded in loadContent, so both must run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// populateLevel resets the fields that drive the animations and the charge, so each new level
    /// starts with the guppy parked and a fresh wait.
    /// </summary>
    public class Arena_GuppyGrass : Arena
    {
        //define variables/constants for bkg animation and stampede animation, as well as timers/counters to track those animations.
        const int STAMPEDE_FPS = 12;
        /// <summary>
        /// The background period is 1000 / 8 = 125 ms. Integer division makes the stampede period
        /// 1000 / 12 = 83 ms, not 83.3.
        /// </summary>
        const int ARENA_FPS = 8;
        /// <summary>
        /// Holds the milliseconds since the last stampede frame change. It is set back to 0 on each
        /// change, so time past the period is dropped.
        /// </summary>
        private int stampedeFrameTimer = 0;
        /// <summary>
        /// Cycles 1 to 4 and picks the matching kitty frame and guppy frame together.
        /// </summary>
        private int stampedeFrame = 1;
        private int arenaFrameTimer = 0;
        /// <summary>
        /// Cycles 1 to 3 and picks one of the three background textures.
        /// </summary>
        private int arenaFrame = 1;
        private Texture2D texture_arenaFrame1;
        private Texture2D texture_arenaFrame2;
        private Texture2D texture_arenaFrame3;
        /// <summary>
        /// Draw uses this one texture for the arena, the decorations and both clouds, so they all
        /// change frame together.
        /// </summary>
        private Texture2D texture_currentArenaFrame;

        //define variables/constants used in determining when guppy charges in.
        const int CHARGE_WAIT_TIME_MIN = 10000;
        /// <summary>
        /// Random.Next excludes its upper bound, so each wait is 10000 to 19999 ms.
        /// </summary>
        const int CHARGE_WAIT_TIME_MAX = 20000;
        /// <summary>
        /// Added to the guppy's X once per Update, not per millisecond, so the charge speed depends
        /// on the update rate. The run from -300 to past 400 takes 467 updates.
        /// </summary>
        const float GUPPY_CHARGE_SPEED = 1.5f;
        /// <summary>
        /// This start point lies well outside the horizontal blast lines of ±155, so the guppy
        /// enters from off screen.
        /// </summary>
        const int GUPPY_CHARGE_BEGIN_X = -300;
        const float KITTY_WEIGHT = 1;
        /// <summary>
        /// Gives a cheer period of 1000 / 5 = 200 ms before the random reset in Update changes it.
        /// </summary>
        const int CHEERS_PER_SECOND = 5;
        /// <summary>
        /// 1 selects the magical frames, 2 adventurous and 3 delicious. Any other value selects the
        /// normal frames. Update draws it from 0 to 5, so the normal set comes up for 0, 4 and 5,
        /// half the draws.
        /// </summary>
        private int guppyTypeNumber = 0;
        /// <summary>
        /// A positive value is milliseconds left before a charge. During a charge it holds
        /// -999999999, so the countdown branch is skipped until Update sets a new wait.
        /// </summary>
        private int hazardTimer = 0;

        //managing models, textures, and other visual elements.
        private Model model_arena;                  //background model
        private Model model_deco;                   //the decorations
        private Model model_cloudL;                 //the left cloud
        private Model model_cloudR;                 //the right cloud
        private Model model_guppy;                  //the guppy
        private Model model_kitty;                  //The three kittys
        /// <summary>
        /// Reassigned only on a stampede frame change, so a new guppyTypeNumber shows up at the
        /// next tick, up to 83 ms later.
        /// </summary>
        private Texture2D guppy_currentFrame;
        /// <summary>
        /// All three kitties are drawn with this one texture, so they animate in step.
        /// </summary>
        private Texture2D kitty_currentFrame;

        //the textures for guppy
        private Texture2D guppy_normal_frame1;
        private Texture2D guppy_normal_frame2;          //used when charging normally
        private Texture2D guppy_normal_frame3;
        private Texture2D guppy_normal_frame4;
        private Texture2D guppy_adventurous_frame1;
        private Texture2D guppy_adventurous_frame2;     //used when charging as the adventurous type
        private Texture2D guppy_adventurous_frame3;
        private Texture2D guppy_adventurous_frame4;
        private Texture2D guppy_delicious_frame1;
        private Texture2D guppy_delicious_frame2;       //used when charging as the delicious type
        private Texture2D guppy_delicious_frame3;
        private Texture2D guppy_delicious_frame4;
        private Texture2D guppy_magical_frame1;
        private Texture2D guppy_magical_frame2;         //used when charging as the magical type
        private Texture2D guppy_magical_frame3;
        private Texture2D guppy_magical_frame4;

        //the four textures for kitty
        private Texture2D kitty_frame_1;
        private Texture2D kitty_frame_2;
        private Texture2D kitty_frame_3;
        private Texture2D kitty_frame_4;

        //objects, hazards, etc.
        private BlockingVolume_SemiSolid_Cloud cloudL;              //the left cloud
        private BlockingVolume_SemiSolid_Cloud cloudR;              //the right cloud
        private CollisionSphere_Hazard hazard_guppy;                //guppy charges in with this hazard
        private CollisionSphere_Hazard hazard_kittyF;               //the kitty at the front of the pack
        private CollisionSphere_Hazard hazard_kittyM;               //the kitty in the middle of the pack
        private CollisionSphere_Hazard hazard_kittyB;               //the kitty at the back of the pack
        /// <summary>
        /// Only X changes during play. Y keeps the 6.5 set in populateLevel, so the guppy runs
        /// level and the kitties bounce on that height.
        /// </summary>
        private Vector3 guppyCenter;                                //the positions and velocity of the hazards
        private Vector3 guppyVelocity;
        private Vector3 kittyCenterF;
        private Vector3 kittyCenterM;
        private Vector3 kittyCenterB;
        /// <summary>
        /// These are vertical speeds per Update. Each update subtracts that kitty's own gravity,
        /// and a landing resets the speed to 1.1.
        /// </summary>
        private float kittyVelocityF = 0;                           //variables for the kittys bouncing
        private float kittyVelocityM = 0;
        private float kittyVelocityB = 0;
        /// <summary>
        /// Counts milliseconds toward the next cheer particle.
        /// </summary>
        private int guppyCheerTimer = 0;                            //variable for guppy cheering

        /// <summary>
        /// The constructor only sets fixed numbers. The level's entities come from populateLevel.
        /// </summary>
        public Arena_GuppyGrass() : base()
        {
            //set music
            music = "Music_Guppy";
            
            //set blast line bounds
            blastLine_MinX = -155;
            // The blast lines span ±155 in x, and the stampede starts and ends beyond both sides.
            blastLine_MaxX = 155;
            blastLine_MinY = -50;
            blastLine_MaxY = 150;

            //set camera bounds
            cameraBounds_MinX = -25;
            // The camera may pan over a much narrower x range (±25) than the blast lines.
            cameraBounds_MaxX = 25;
            cameraBounds_MinY = -40;
            cameraBounds_MaxY = 150;
            
            //set spawn locations
            spawnLocations[0] = new Vector2(-32.0f, 15.0f);
            // Fills four spawn slots; slots 0 and 3 are left of centre and slots 1 and 2 are
            // right.
            spawnLocations[1] = new Vector2(32.0f, 15.0f);
            spawnLocations[2] = new Vector2(32.0f, 32.0f);
            spawnLocations[3] = new Vector2(-32.0f, 40.0f);
        }

        /// <summary>
        /// Loads everything through Game1.Instance.ContentDynamic. It sets each current texture to
        /// frame 1 so Draw has a texture before the first animation tick.
        /// </summary>
        protected override void loadContent()
        {
            //load each arena background frame
            texture_arenaFrame1 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/grassUVs_frame1");
            texture_arenaFrame2 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/grassUVs_frame2");
            texture_arenaFrame3 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/grassUVs_frame3");
            // Without this line, Draw would pass a null texture until the first 125 ms had passed.
            texture_currentArenaFrame = texture_arenaFrame1;

            //load the models
            model_arena = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GuppyGrass/guppyGrass_arena");
            model_deco = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GuppyGrass/guppyGrass_decos");
            model_cloudL = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GuppyGrass/guppyGrass_cloudL");
            model_cloudR = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GuppyGrass/guppyGrass_cloudR");
            model_guppy = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GuppyGrass/guppyGrass_guppy");
            // This one kitty model is drawn three times per frame, once per kitty hazard.
            model_kitty = Game1.Instance.ContentDynamic.Load<Model>("Arenas/GuppyGrass/guppyGrass_kitty");

            //load kitty's frames
            kitty_frame_1 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/kittyUVs_frame1");
            kitty_frame_2 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/kittyUVs_frame2");
            kitty_frame_3 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/kittyUVs_frame3");
            kitty_frame_4 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/kittyUVs_frame4");
            // Frame 1 matches stampedeFrame = 1, which populateLevel sets.
            kitty_currentFrame = kitty_frame_1;

            //load guppy's textures/frames
            guppy_normal_frame1 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_normal_frame1");
            guppy_normal_frame2 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_normal_frame2");
            guppy_normal_frame3 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_normal_frame3");
            guppy_normal_frame4 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_normal_frame4");
            // The normal set matches guppyTypeNumber = 0, which holds until the first charge.
            guppy_currentFrame = guppy_normal_frame1;
            guppy_magical_frame1 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_magical_frame1");
            guppy_magical_frame2 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_magical_frame2");
            guppy_magical_frame3 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_magical_frame3");
            guppy_magical_frame4 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_magical_frame4");
            guppy_delicious_frame1 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_delicious_frame1");
            guppy_delicious_frame2 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_delicious_frame2");
            guppy_delicious_frame3 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_delicious_frame3");
            guppy_delicious_frame4 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_delicious_frame4");
            guppy_adventurous_frame1 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_adventurous_frame1");
            guppy_adventurous_frame2 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_adventurous_frame2");
            guppy_adventurous_frame3 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_adventurous_frame3");
            guppy_adventurous_frame4 = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/GuppyGrass/guppyUVs_adventurous_frame4");
        }

        /// <summary>
        /// Builds the clouds and ground, creates the four hazards and resets all animation and
        /// charge state. It also draws the first random wait.
        /// </summary>
        protected override void populateLevel()
        {
            //add the clouds
            cloudL = MIRIZOEntityFactory.GetInstance().MakeBV_SemiSolid_Cloud(new Vector2(-32.0f, 24), 28.0f);
            // Draw renders each cloud model only while that cloud's IsSolid is true.
            cloudR = MIRIZOEntityFactory.GetInstance().MakeBV_SemiSolid_Cloud(new Vector2(35.0f, 16), 28.0f);

            //add the ground
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(0, -5.0f), new Vector2(400, 10));

            //reset background animation data
            arenaFrameTimer = 0;
            // Resetting here restarts the background cycle at frame 1 for each new level.
            arenaFrame = 1;

            //define the stampede frame to first frame and set timer to zero.
            stampedeFrameTimer = 0;
            // The stampede cycle also restarts at frame 1 for each new level.
            stampedeFrame = 1;

            //add the guppy and kitty hazards off-screen
            hazard_guppy = AddHazard(6.5f, 25, 4.5f, new Vector2(1, 1), 5);
            // Each hazard is parked at x = -999, z = 200 until the first Update moves it.
            hazard_guppy.Teleport(new Vector3(-999f, 0, 200));
            hazard_kittyF = AddHazard(5.0f, 20, 0.4f, Vector2.Zero, 5);
            hazard_kittyF.Teleport(new Vector3(-999f, 0, 200));
            hazard_kittyM = AddHazard(5.0f, 20, 0.7f, Vector2.Zero, 5);
            hazard_kittyM.Teleport(new Vector3(-999f, 0, 200));
            hazard_kittyB = AddHazard(5.0f, 20, 1.0f, Vector2.Zero, 5);
            hazard_kittyB.Teleport(new Vector3(-999f, 0, 200));

            // Sets X far to the left. The first Update moves it to -999999999 anyway, because the
            // countdown branch sets X every update while waiting.
            guppyCenter = new Vector3(-999999f, 6.5f, 0);
            guppyVelocity = Vector3.Zero;
            // Starting the kitties at Y = -999999 puts them under the guppy hazard. On the first
            // Update each snaps up to it and gets a 1.1 bounce.
            kittyCenterF = new Vector3(-999999f);
            kittyCenterM = new Vector3(-999999f);
            kittyCenterB = new Vector3(-999999f);
            // The first charge comes 10000 to 19999 ms after the level starts, counting only
            // updates with hazards on.
            hazardTimer = Game1.RandomNumber.Next(CHARGE_WAIT_TIME_MIN, CHARGE_WAIT_TIME_MAX);
            guppyTypeNumber = 0;
        }

        /// <summary>
        /// Steps the background animation, then the stampede animation, then the hazards when
        /// Game1.HAZARDS_ON is set, and last the base update. Each frame timer advances at most one
        /// frame per call.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //update arena background animation
            arenaFrameTimer += gameTime.ElapsedGameTime.Milliseconds;
            // Timers sum ElapsedGameTime.Milliseconds, the milliseconds part of the TimeSpan.
            if (arenaFrameTimer >= 1000 / ARENA_FPS)
            {
                // Setting the timer to 0 instead of subtracting the period drops the overshoot.
                // With 16 ms steps, a frame changes after 128 ms, about 7.8 fps instead of 8.
                arenaFrameTimer = 0;
                arenaFrame++;
                // After frame 3 comes 4, which wraps to 1, so the branches below only ever see 1
                // to 3.
                if (arenaFrame > 3) arenaFrame = 1;
                if (arenaFrame == 3) texture_currentArenaFrame = texture_arenaFrame3;
                else if (arenaFrame == 2) texture_currentArenaFrame = texture_arenaFrame2;
                else texture_currentArenaFrame = texture_arenaFrame1;
            }

            //update stampede FPS (and use of frames)
            stampedeFrameTimer += gameTime.ElapsedGameTime.Milliseconds;
            // With 16 ms steps, the stampede frame changes every 96 ms (6 × 16 ≥ 83), about 10.4
            // fps.
            if (stampedeFrameTimer >= 1000 / STAMPEDE_FPS)
            {
                stampedeFrameTimer = 0;
                stampedeFrame++;                 //increase the frame.

                //set the current frames of kitty and guppy
                if (stampedeFrame > 4) stampedeFrame = 1;                    //loop around the frame when necessary.

                // Each branch gives the kitties and the guppy the same frame index. Only the
                // guppy's texture set depends on guppyTypeNumber.
                if (stampedeFrame == 4)
                {
                    kitty_currentFrame = kitty_frame_4;
                    if (guppyTypeNumber == 1) guppy_currentFrame = guppy_magical_frame4;
                    else if (guppyTypeNumber == 2) guppy_currentFrame = guppy_adventurous_frame4;
                    else if (guppyTypeNumber == 3) guppy_currentFrame = guppy_delicious_frame4;
                    else guppy_currentFrame = guppy_normal_frame4;
                }
                else if (stampedeFrame == 3)
                {
                    kitty_currentFrame = kitty_frame_3;
                    if (guppyTypeNumber == 1) guppy_currentFrame = guppy_magical_frame3;
                    else if (guppyTypeNumber == 2) guppy_currentFrame = guppy_adventurous_frame3;
                    else if (guppyTypeNumber == 3) guppy_currentFrame = guppy_delicious_frame3;
                    else guppy_currentFrame = guppy_normal_frame3;
                }
                else if (stampedeFrame == 2)
                {
                    kitty_currentFrame = kitty_frame_2;
                    if (guppyTypeNumber == 1) guppy_currentFrame = guppy_magical_frame2;
                    else if (guppyTypeNumber == 2) guppy_currentFrame = guppy_adventurous_frame2;
                    else if (guppyTypeNumber == 3) guppy_currentFrame = guppy_delicious_frame2;
                    else guppy_currentFrame = guppy_normal_frame2;
                }
                else
                {
                    kitty_currentFrame = kitty_frame_1;
                    if (guppyTypeNumber == 1) guppy_currentFrame = guppy_magical_frame1;
                    else if (guppyTypeNumber == 2) guppy_currentFrame = guppy_adventurous_frame1;
                    else if (guppyTypeNumber == 3) guppy_currentFrame = guppy_delicious_frame1;
                    else guppy_currentFrame = guppy_normal_frame1;
                }
            }

            //if hazards are active, do the guppy charging/hazard logic.
            if (Game1.HAZARDS_ON)
            {
                //while time remains, keep the hazards off-screen
                if (hazardTimer > 0)
                {
                    // While waiting, X is held at -999999999 and speed at zero, so the later +=
                    // leaves the guppy parked.
                    guppyCenter.X = -999999999;
                    guppyVelocity = Vector3.Zero;

                    // Counts down only while positive, so the sentinel below stops further
                    // decrements.
                    hazardTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    // Crossing zero starts a charge exactly once, because the sentinel keeps the
                    // outer check false afterwards.
                    if (hazardTimer <= 0)
                    {
                        // Marks the charge as running. Only the park-and-reset step below sets a
                        // positive value again.
                        hazardTimer = -999999999;
                        // Each PlaySound call takes a free slot from the audio engine's 30 SFX
                        // cues, so this can start up to three copies of the warning. Any call that
                        // finds no free slot returns false and is skipped.
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_warning");
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_warning");
                        MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_warning");
                        // In this same Update, the += below moves X from -300 to -298.5.
                        guppyCenter.X = GUPPY_CHARGE_BEGIN_X;
                        guppyVelocity.X = GUPPY_CHARGE_SPEED;

                        //I'll choose a guppy type here since mutiple errors/shenanigans occur when using game logic
                        //for picking the guppy type to deal with.
                        guppyTypeNumber = Game1.RandomNumber.Next(0, 6);
                    }
                }

                //once guppy is off screen to the right, the cycle repeats
                if (guppyCenter.X > 400)
                {
                    // Runs once X passes 400. Because hazardTimer is now positive again, the
                    // countdown resumes on the next Update and starts a new cycle.
                    guppyCenter.X = -999999999;
                    guppyVelocity = Vector3.Zero;
                    hazardTimer = Game1.RandomNumber.Next(CHARGE_WAIT_TIME_MIN, CHARGE_WAIT_TIME_MAX);
                }

                //update guppy's position and the hazard center.
                guppyCenter += guppyVelocity;
                // The hazard is moved every update, even while parked, so the kitties below always
                // read a current centre.
                hazard_guppy.Teleport(guppyCenter);

                //update the kittys' bounce locations
                kittyVelocityF -= 0.11f;
                // Simple ballistics: gravity is subtracted from the speed first, then the speed is
                // added to the height.
                kittyCenterF.Y += kittyVelocityF;
                // The floor is the guppy hazard's height, so the kitties land on the guppy's line
                // rather than the ground.
                if (kittyCenterF.Y < hazard_guppy.Center.Y)
                {
                    kittyCenterF.Y = hazard_guppy.Center.Y;
                    // A launch at 1.1 with gravity 0.11 rises through 0.99, 0.88 and on down to 0,
                    // peaking about 4.95 above the floor. The middle kitty (0.13) peaks near 4.12
                    // and the back kitty (0.12) near 4.50, so the three bounce out of step.
                    kittyVelocityF = 1.1f;
                }

                kittyVelocityM -= 0.13f;
                kittyCenterM.Y += kittyVelocityM;
                if (kittyCenterM.Y < hazard_guppy.Center.Y)
                {
                    kittyCenterM.Y = hazard_guppy.Center.Y;
                    kittyVelocityM = 1.1f;
                }

                kittyVelocityB -= 0.12f;
                kittyCenterB.Y += kittyVelocityB;
                if (kittyCenterB.Y < hazard_guppy.Center.Y)
                {
                    kittyCenterB.Y = hazard_guppy.Center.Y;
                    kittyVelocityB = 1.1f;
                }
                
                // Every update rebuilds the kitty positions 25, 36 and 48 units behind the guppy
                // hazard, with Z set to 0. Only Y carries over from the bounce above.
                kittyCenterF = new Vector3(hazard_guppy.Center.X - 25f, kittyCenterF.Y, 0);
                kittyCenterM = new Vector3(hazard_guppy.Center.X - 36f, kittyCenterM.Y, 0);
                kittyCenterB = new Vector3(hazard_guppy.Center.X - 48f, kittyCenterB.Y, 0);

                //update the kittys' hazard locations
                hazard_kittyF.Teleport(kittyCenterF);
                hazard_kittyM.Teleport(kittyCenterM);
                hazard_kittyB.Teleport(kittyCenterB);
                
                //update guppy cheering condition
                guppyCheerTimer += gameTime.ElapsedGameTime.Milliseconds;
                // Fires when the timer reaches 200 ms.
                if (guppyCheerTimer >= (1000 / CHEERS_PER_SECOND))
                {
                    // Restarting from -100 to -1 means the next cheer needs 201 to 300 ms. That
                    // gives about 3.3 to 5 cheers a second, not exactly 5.
                    guppyCheerTimer = Game1.RandomNumber.Next(-100, 0);
                    // A particle is made 4 above and 5 in front of the guppy hazard's centre on
                    // every cheer, including while the guppy is parked far off. The value from
                    // Next(0, 3) is 0, 1 or 2.
                    MIRIZOParticleEngine3D.GetInstance().MakeParticle(hazard_guppy.Center + new Vector3(0, 4, 5), 24.0f, new Vector3(0, 0.1f, 0), 150, 1.0f, 0.01f, MathHelper.ToRadians(90 + 18), MathHelper.ToRadians(-0.4f), 1.0f, Game1.RandomNumber.Next(0, 3), 2);

                    // The note sound plays only while the guppy is between x = -200 and 200, so a
                    // parked guppy makes no sound.
                    if (hazard_guppy.Center.X > -200 && hazard_guppy.Center.X < 200) MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_note");
                }
            }

            // Call base-class update method.
            base.Update(gameTime);
        }

        /// <summary>
        /// Renders the arena pieces with the shared background frame, then the guppy and the three
        /// kitties at their hazard centres. Each gets a fixed Z of 5 or more, then the base draw
        /// runs.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //draw the background frame
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_arena, Matrix.Identity, texture_currentArenaFrame);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_deco, Matrix.Identity, texture_currentArenaFrame);
            // A cloud's model is hidden whenever its blocking volume reports IsSolid as false.
            if (cloudL.IsSolid) MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_cloudL, Matrix.Identity, texture_currentArenaFrame);
            if (cloudR.IsSolid) MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_cloudR, Matrix.Identity, texture_currentArenaFrame);
            // The guppy model is drawn 5 units left of its hazard centre at z = 5.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_guppy, Matrix.CreateTranslation(new Vector3(hazard_guppy.Center.X - 5, hazard_guppy.Center.Y, 5.0f)), guppy_currentFrame);
            // The kitties share one model and one texture. Their distinct Z values (5.75 middle,
            // 5.5 front, 5.25 back) keep the three copies at separate depths.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_kitty, Matrix.CreateTranslation(new Vector3(hazard_kittyM.Center.X, hazard_kittyM.Center.Y, 5.75f)), kitty_currentFrame);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_kitty, Matrix.CreateTranslation(new Vector3(hazard_kittyF.Center.X, hazard_kittyF.Center.Y, 5.5f)), kitty_currentFrame);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_kitty, Matrix.CreateTranslation(new Vector3(hazard_kittyB.Center.X, hazard_kittyB.Center.Y, 5.25f)), kitty_currentFrame);

            // Call base-class draw method.
            base.Draw(spriteBatch);
        }
    }
}
