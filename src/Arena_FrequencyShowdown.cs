/*
 * Defines one concrete stage. It loads a shared texture and four models from ContentDynamic and
 * creates a single solid floor volume through the entity factory. Two outer models spin slowly in
 * opposite directions. Because the base constructor runs loadContent and populateLevel first, this
 * constructor body afterwards replaces the music, blast lines, camera X/Y bounds and all four
 * spawn points. Each Update advances the two spin angles. Draw renders the skybox, then the
 * spinning models unlit, then the arena with basic lighting, then the base debug overlays.
 */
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
    /// Every asset is drawn with the same texture_arena.
    /// </summary>
    public class Arena_FrequencyShowdown : Arena
    {
        //=========
        //>FIELDS
        //=========
        //>Render Assets
        private Texture2D texture_arena;
        private Model model_arena;
        private Model model_skybox;
        private Model model_outside1;
        private Model model_outside2;

        /// <summary>
        /// Spin angles in radians, added to on every Update with no wrapping.
        /// </summary>
        private float outsideRotation1 = 0f;
        private float outsideRotation2 = 0f;


        //============
        //>METHODS
        //============
        //========================
        //>INITIALIZATION/INITIAL
        //========================

        public Arena_FrequencyShowdown()
            : base()
        {
            //Music
            music = "Music_Frequency";            

            //Blast Lines
            blastLine_MinX = -165;
            // X is 5 units wider on each side than the base default of ±160; Y stays at -50..150.
            blastLine_MaxX = 165;
            blastLine_MinY = -50;
            blastLine_MaxY = 150;

            //Camera Bounds
            cameraBounds_MinX = -32;
            // The camera's X range is narrowed to ±32; MinZ and MaxZ keep the base 70..160.
            cameraBounds_MaxX = 32;
            cameraBounds_MinY = -40;
            cameraBounds_MaxY = 150;

            //Spawns            
            spawnLocations[0] = new Vector2(-50, 15);
            // Two pairs that mirror each other across X = 0, all at Y = 15.
            spawnLocations[1] = new Vector2(50, 15);
            spawnLocations[2] = new Vector2(-25, 15);
            spawnLocations[3] = new Vector2(25, 15);

        }

        //=============
        //>CONTENT
        //=============

        protected override void loadContent()
        {
            // This runs from the base constructor, before this class's constructor body has set
            // any field.
            texture_arena = Game1.Instance.ContentDynamic.Load<Texture2D>("Arenas/FrequencyShowdown/showdownUVs");
            model_arena = Game1.Instance.ContentDynamic.Load<Model>("Arenas/FrequencyShowdown/frequencyShowdown_arena");
            model_skybox = Game1.Instance.ContentDynamic.Load<Model>("Arenas/FrequencyShowdown/frequencyShowdown_skybox");
            model_outside1 = Game1.Instance.ContentDynamic.Load<Model>("Arenas/FrequencyShowdown/frequencyShowdown_outside1");
            model_outside2 = Game1.Instance.ContentDynamic.Load<Model>("Arenas/FrequencyShowdown/frequencyShowdown_outside2");
        }

        protected override void populateLevel()
        {
            BlockingVolume_Solid floor = 
                MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(0, -5), new Vector2(120, 10));       
        }

        //==============
        //>UPDATE
        //==============

        public override void Update(GameTime gameTime)
        {
            // The steps are fixed per call and ignore gameTime: at 60 updates a second the first
            // model turns 1.8 degrees a second (a full turn in 200 s), and the second turns half
            // as fast the other way.
            outsideRotation1 += MathHelper.ToRadians(0.03f);
            outsideRotation2 -= MathHelper.ToRadians(0.015f);

            // Keeps the base Update in the chain even though it currently does nothing.
            base.Update(gameTime);
        }

        //=============
        //>DRAW
        //=============

        public override void Draw(SpriteBatch spriteBatch)
        {
            //Draw Up To Texture/Z-buffer mix
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_skybox, Matrix.Identity, texture_arena);

            // Each outer model is rotated about the Y axis by its own angle, so the two drift
            // against each other.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_outside1, Matrix.CreateRotationY(outsideRotation1), texture_arena);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_outside2, Matrix.CreateRotationY(outsideRotation2), texture_arena);            

            MIRIZO3DRenderHelper.DrawSRLModel_Basic(model_arena, Matrix.Identity, texture_arena);
            

            

            // Called last so the debug overlays draw over the scenery.
            base.Draw(spriteBatch);
        }
    }
}
