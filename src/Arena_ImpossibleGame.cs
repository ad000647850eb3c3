/*
 * Builds an arena whose pits, spikes and blocks scroll leftward together and restart as a loop.
 * The arena has a fixed floor plus two pits and eleven spikes, created as hazard volumes, and
 * twelve blocks, created as solid volumes. When hazards are enabled, placeObjects moves every
 * volume to its start position and gives each the same leftward velocity. Update watches the
 * rightmost block and calls placeObjects again once that block has passed x = -200, so the course
 * starts over. Draw places a model at each volume's current position, so what is drawn follows the
 * moving collision volumes. populateLevel must run before Update or Draw, because both read the
 * volume fields it assigns.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Rumble_2
{
    public class Arena_ImpossibleGame : Arena
    {
        /// <summary>
        /// Equals the gap between the two layouts: every x that placeObjects assigns is 75 more
        /// than the one populateLevel creates the volume with (pit1 322 → 397, block12 946 → 1021).
        /// </summary>
        const int LEVEL_OFFSET_X = 75;

        /// <summary>
        /// The one texture passed with every model drawn in Draw.
        /// </summary>
        Texture2D texture_arena;
        Model model_arena;
        Model model_skybox;
        Model model_spike;
        Model model_hole;
        Model model_block;

        /// <summary>
        /// Each volume is kept in its own field because placeObjects repositions it, Update tests
        /// block12, and Draw reads these positions every frame.
        /// </summary>
        BlockingVolume_HazardVolume pit1;
        BlockingVolume_HazardVolume pit2;
        BlockingVolume_HazardVolume spike1;
        BlockingVolume_HazardVolume spike2;
        BlockingVolume_HazardVolume spike3;
        BlockingVolume_HazardVolume spike4;
        BlockingVolume_HazardVolume spike5;
        BlockingVolume_HazardVolume spike6;
        BlockingVolume_HazardVolume spike7;
        BlockingVolume_HazardVolume spike8;
        BlockingVolume_HazardVolume spike9;
        BlockingVolume_HazardVolume spike10;
        BlockingVolume_HazardVolume spike11;
        BlockingVolume_Solid block1;
        BlockingVolume_Solid block2;
        BlockingVolume_Solid block3;
        BlockingVolume_Solid block4;
        BlockingVolume_Solid block5;
        BlockingVolume_Solid block6;
        BlockingVolume_Solid block7;
        BlockingVolume_Solid block8;
        BlockingVolume_Solid block9;
        BlockingVolume_Solid block10;
        BlockingVolume_Solid block11;
        BlockingVolume_Solid block12;

        /// <summary>
        /// The camera bounds and spawn points are set here, before any content is loaded or any
        /// volume exists.
        /// </summary>
        public Arena_ImpossibleGame()
        {
            music = "Music_Impossible";

            blastLine_MinX = -115;
            blastLine_MaxX = 115;
            blastLine_MinY = -50;
            blastLine_MaxY = 135;

            // Each minimum equals its maximum, so every camera axis is given a range of a single
            // value: x 0, y 25, z 125.
            cameraBounds_MinX = 0;
            cameraBounds_MaxX = 0;
            cameraBounds_MinY = 25;
            cameraBounds_MaxY = 25;
            cameraBounds_MinZ = 125;
            cameraBounds_MaxZ = 125;

            // All four spawn points share height 15 and are mirrored about x = 0, at ±60 and ±30.
            spawnLocations[0] = new Vector2(-60.0f, 15.0f);
            spawnLocations[1] = new Vector2(60.0f, 15.0f);
            spawnLocations[2] = new Vector2(-30.0f, 15.0f);
            spawnLocations[3] = new Vector2(30.0f, 15.0f);
        }

        /// <summary>
        /// Loads through Game1's ContentDynamic manager rather than the game's main Content
        /// manager.
        /// </summary>
        protected override void loadContent()
        {
            texture_arena = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/ImpossibleGame/impossibleUVs");
            model_arena = Game1.Instance.ContentDynamic.Load<Model>("Arenas/ImpossibleGame/impossibleGame_arena");
            model_skybox = Game1.Instance.ContentDynamic.Load<Model>("Arenas/ImpossibleGame/impossibleGame_skybox");
            model_spike = Game1.Instance.ContentDynamic.Load<Model>("Arenas/ImpossibleGame/impossibleGame_spike_6x6");
            model_hole = Game1.Instance.ContentDynamic.Load<Model>("Arenas/ImpossibleGame/impossibleGame_hazard_1x1");
            model_block = Game1.Instance.ContentDynamic.Load<Model>("Arenas/ImpossibleGame/impossibleGame_block_6x6");
        }

        protected override void populateLevel()
        {
            // The floor is the only volume not kept in a field, so placeObjects never moves it and
            // it stays fixed while the hazards scroll across it.
            MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(0.0f, -5.0f), new Vector2(400.0f, 10.0f));

            #region pit, spike, and block definitions
            // Pits share the spikes' centre height of -4.5 and depth of 10 but are much wider: 38
            // for pit1, 168 for pit2.
            pit1 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(322.0f, -4.5f), new Vector2(38.0f, 10.0f));
            pit2 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(853.0f, -4.5f), new Vector2(168.0f, 10.0f));

            // Every spike volume is 6 wide, so a pair 6 apart, such as spike3 at 200 and spike4 at
            // 206, touches edge to edge and forms one 12-wide hazard.
            spike1 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(80.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike2 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(140.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike3 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(200.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike4 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(206.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike5 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(400.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike6 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(406.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike7 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(500.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike8 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(600.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike9 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(650.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike10 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(700.0f, -4.5f), new Vector2(6.0f, 10.0f));
            spike11 = MIRIZOEntityFactory.GetInstance().MakeBV_HazardVolume(new Vector2(706.0f, -4.5f), new Vector2(6.0f, 10.0f));

            // Blocks are 6x6 and stacked in steps of 6 in height (centres at y 3, 9, 15), so
            // neighbouring pairs sit side by side or one level apart.
            block1 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(300.0f, 3.0f), new Vector2(6.0f, 6.0f));
            // Every block has both its left and its right blocker disabled right after it is
            // created.
            block1.DisableBlocker_Left();
            block1.DisableBlocker_Right();
            block2 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(340.0f, 9.0f), new Vector2(6.0f, 6.0f));
            block2.DisableBlocker_Left();
            block2.DisableBlocker_Right();
            block3 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(760.0f, 3.0f), new Vector2(6.0f, 6.0f));
            block3.DisableBlocker_Left();
            block3.DisableBlocker_Right();
            block4 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(766.0f, 3.0f), new Vector2(6.0f, 6.0f));
            block4.DisableBlocker_Left();
            block4.DisableBlocker_Right();
            block5 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(805.0f, 9.0f), new Vector2(6.0f, 6.0f));
            block5.DisableBlocker_Left();
            block5.DisableBlocker_Right();
            block6 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(811.0f, 9.0f), new Vector2(6.0f, 6.0f));
            block6.DisableBlocker_Left();
            block6.DisableBlocker_Right();
            block7 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(850.0f, 15.0f), new Vector2(6.0f, 6.0f));
            block7.DisableBlocker_Left();
            block7.DisableBlocker_Right();
            block8 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(856.0f, 15.0f), new Vector2(6.0f, 6.0f));
            block8.DisableBlocker_Left();
            block8.DisableBlocker_Right();
            block9 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(895.0f, 9.0f), new Vector2(6.0f, 6.0f));
            block9.DisableBlocker_Left();
            block9.DisableBlocker_Right();
            block10 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(901.0f, 9.0f), new Vector2(6.0f, 6.0f));
            block10.DisableBlocker_Left();
            block10.DisableBlocker_Right();
            block11 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(940.0f, 3.0f), new Vector2(6.0f, 6.0f));
            block11.DisableBlocker_Left();
            block11.DisableBlocker_Right();
            block12 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(946.0f, 3.0f), new Vector2(6.0f, 6.0f));
            block12.DisableBlocker_Left();
            block12.DisableBlocker_Right();
            #endregion

            // With hazards off, placeObjects is not called here, so the volumes keep their
            // creation positions and no velocity is assigned to them in this class.
            if (Game1.HAZARDS_ON)
                placeObjects();
        }

        /// <summary>
        /// A new vector is built on each read. Only x is non-zero, so objects move left by 0.32 per
        /// velocity step. At that rate, block12 needs about 3816 steps to travel from 1021 to -200.
        /// </summary>
        Vector3 LEVEL_SCROLL_SPEED
        {
            get { return new Vector3(-0.32f, 0.0f, 0.0f); }
        }

        /// <summary>
        /// Sets the start layout and then the shared velocity. Because every volume is moved and
        /// given the same speed each time, their spacing never drifts over repeated loops.
        /// </summary>
        private void placeObjects()
        {
            #region Place over time
            //pits
            pit1.Center = new Vector3(397, -4.5f, 0);
            pit2.Center = new Vector3(928, -4.5f, 0);

            //spikes
            spike1.Center = new Vector3(155, -4.5f, 0);
            spike2.Center = new Vector3(215, -4.5f, 0);
            spike3.Center = new Vector3(275, -4.5f, 0);
            spike4.Center = new Vector3(281, -4.5f, 0);
            spike5.Center = new Vector3(475, -4.5f, 0);
            spike6.Center = new Vector3(481, -4.5f, 0);
            spike7.Center = new Vector3(575, -4.5f, 0);
            spike8.Center = new Vector3(675, -4.5f, 0);
            spike9.Center = new Vector3(725, -4.5f, 0);
            spike10.Center = new Vector3(775, -4.5f, 0);
            spike11.Center = new Vector3(781, -4.5f, 0);
            
            //blocks
            block1.Center = new Vector3(375, 3, 0);
            block2.Center = new Vector3(415, 9, 0);
            block3.Center = new Vector3(835, 3, 0);
            block4.Center = new Vector3(841, 3, 0);
            block5.Center = new Vector3(880, 9, 0);
            block6.Center = new Vector3(886, 9, 0);
            block7.Center = new Vector3(925, 15, 0);
            block8.Center = new Vector3(931, 15, 0);
            block9.Center = new Vector3(970, 9, 0);
            block10.Center = new Vector3(976, 9, 0);
            block11.Center = new Vector3(1015, 3, 0);
            block12.Center = new Vector3(1021, 3, 0);
            #endregion

            // Velocity is reassigned on every call as well as position, so a restart also restores
            // a velocity that was changed in the meantime.
            pit1.Velocity = LEVEL_SCROLL_SPEED;
            pit2.Velocity = LEVEL_SCROLL_SPEED;
            spike1.Velocity = LEVEL_SCROLL_SPEED;
            spike2.Velocity = LEVEL_SCROLL_SPEED;
            spike3.Velocity = LEVEL_SCROLL_SPEED;
            spike4.Velocity = LEVEL_SCROLL_SPEED;
            spike5.Velocity = LEVEL_SCROLL_SPEED;
            spike6.Velocity = LEVEL_SCROLL_SPEED;
            spike7.Velocity = LEVEL_SCROLL_SPEED;
            spike8.Velocity = LEVEL_SCROLL_SPEED;
            spike9.Velocity = LEVEL_SCROLL_SPEED;
            spike10.Velocity = LEVEL_SCROLL_SPEED;
            spike11.Velocity = LEVEL_SCROLL_SPEED;
            block1.Velocity = LEVEL_SCROLL_SPEED;
            block2.Velocity = LEVEL_SCROLL_SPEED;
            block3.Velocity = LEVEL_SCROLL_SPEED;
            block4.Velocity = LEVEL_SCROLL_SPEED;
            block5.Velocity = LEVEL_SCROLL_SPEED;
            block6.Velocity = LEVEL_SCROLL_SPEED;
            block7.Velocity = LEVEL_SCROLL_SPEED;
            block8.Velocity = LEVEL_SCROLL_SPEED;
            block9.Velocity = LEVEL_SCROLL_SPEED;
            block10.Velocity = LEVEL_SCROLL_SPEED;
            block11.Velocity = LEVEL_SCROLL_SPEED;
            block12.Velocity = LEVEL_SCROLL_SPEED;
        }

        /// <summary>
        /// block12 has the largest start x of any object (1021). So by the time it reaches -200,
        /// every other object has already gone past it, and placeObjects resets them all at once.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // This reads block12 even when hazards are off, so populateLevel must already have
            // assigned it.
            if (block12.Center.X <= -200.0f)
                placeObjects();

            // The reset happens before base.Update, so the base update for this frame works from
            // the restarted layout.
            base.Update(gameTime);
        }

        /// <summary>
        /// The skybox and arena meshes are drawn with the identity matrix. Every hazard and block
        /// model is positioned from its volume's current state.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_skybox, Matrix.Identity, texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_arena, Matrix.Identity, texture_arena);
            // The pit mesh is stretched along x to the pit's width, so pit2's 168-wide volume
            // scales it by 168. Its top is set 0.5 below the volume's MaxY, with a fixed depth of
            // 20 along z.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_hole, Matrix.CreateScale(new Vector3(pit1.Dimensions.X, 1.0f, 20.0f)) * Matrix.CreateTranslation(new Vector3(pit1.Center.X, pit1.MaxY - 0.5f, 0.0f)), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_hole, Matrix.CreateScale(new Vector3(pit2.Dimensions.X, 1.0f, 20.0f)) * Matrix.CreateTranslation(new Vector3(pit2.Center.X, pit2.MaxY - 0.5f, 0.0f)), texture_arena);
            // Only a spike's x comes from its volume. Its height is fixed at 3 and does not use
            // the volume's y of -4.5.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike1.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike2.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike3.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike4.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike5.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike6.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike7.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike8.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike9.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike10.Center.X, 3.0f, 0.0f), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_spike, Matrix.CreateTranslation(spike11.Center.X, 3.0f, 0.0f), texture_arena);
            // Blocks use their volume's full centre, so the model's height matches the 3, 9 or 15
            // set in placeObjects.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block1.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block2.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block3.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block4.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block5.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block6.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block7.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block8.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block9.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block10.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block11.Center), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_block, Matrix.CreateTranslation(block12.Center), texture_arena);

            // Base drawing runs after every model in this arena has been drawn.
            base.Draw(spriteBatch);
        }
    }
}
