/*
 * Runs the arena selection menu as one shared instance. The menu shows a wheel of eight arenas
 * that turns left or right, plus a preview and a rocking, bobbing box that both show the selected
 * arena's texture. Left and right input change ItemSelected, which wraps around, and set a
 * rotation offset that mainUpdate eases back to zero so the wheel turns smoothly; mainUpdate also
 * picks the preview texture from the selection. Confirming first checks trial availability, then
 * starts the match on a separate thread. While that runs, isLoading blocks further input and
 * mainDraw dims the screen, until Reset clears the flag.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatar_Rumble_2
{
    public class GameState_LevelSelect : GameState
    {
        //CONSTANTS
        private const int ZERO_BASED_NUMBER_OF_LEVELS = 7;
        /// <summary>
        /// This many degrees per update are added to the box's Y rotation. One 30 degree sweep
        /// between 15 and -15 takes 200 updates.
        /// </summary>
        private const float GAME_BOX_ROTATE_SPEED = 0.15f;
        /// <summary>
        /// The box bobs this many units per update between 1 and -2, so one 3 unit sweep takes
        /// about 429 updates.
        /// </summary>
        private const float GAME_BOX_RAISE_SPEED = 0.007f;

        //SINGLETON
        private static GameState_LevelSelect instance;

        //MODELS & CAMERA
        private Camera3D_Target camera;
        private Model model_main;
        private Model model_gameBox;
        private Model model_levelWheel;
        private Model model_preview;
        private Model model_notInTrial;

        //TEXTURES
        private Texture2D texture_arenaGrapple;
        private Texture2D texture_arenaGuppy;
        private Texture2D texture_arenaImpossible;
        private Texture2D texture_arenaLava;
        private Texture2D texture_notInTrial;
        private Texture2D texture_arenaManor;
        private Texture2D texture_arenaShowdown;
        private Texture2D texture_arenaSpace;
        private Texture2D texture_arenaVoxel;
        private Texture2D texture_main;
        private Texture2D texture_currentLevel;

        //OTHER VARS
        private int itemSelected = 0;
        /// <summary>
        /// This is extra wheel rotation in radians, added on top of the selected item's angle. A
        /// move sets it to plus or minus 45 degrees, and mainUpdate eases it back to zero.
        /// </summary>
        private float wheelRotationOffset = 0;
        private float gameBoxRotation = 0;
        /// <summary>
        /// This is the target rotation in degrees. It flips between 15 and -15 each time the box
        /// reaches it.
        /// </summary>
        private float desiredGameBoxRotation = 15;
        private Vector3 gameBoxOffset = Vector3.Zero;
        /// <summary>
        /// This is the target height of the bob. It flips between 1 and -2 each time the box
        /// reaches it.
        /// </summary>
        private float desiredGameBoxY = 1;

        //WHEEL ITEM LUT
        private List<Boolean> arenaAvailableInTrial = new List<Boolean>(8);

        //LOAD ARENA FROM ANOTHER THREAD
        private Boolean isLoading = false;

        private GameState_LevelSelect()
        {
            //CREATE ITEMS LIST
            arenaAvailableInTrial.Add(true);
            arenaAvailableInTrial.Add(true);
            arenaAvailableInTrial.Add(true);
            arenaAvailableInTrial.Add(false);
            arenaAvailableInTrial.Add(false);
            arenaAvailableInTrial.Add(false);
            arenaAvailableInTrial.Add(false);
            arenaAvailableInTrial.Add(false);
            menuMusic = "Music_Menu";
        }

        /// <summary>
        /// The instance is created on the first call, and the same one is returned after that.
        /// </summary>
        public static GameState_LevelSelect GetInstance()
        {
            if (instance == null)
                instance = new GameState_LevelSelect();
            return instance;
        }

        public override void Reset()
        {
            // Only this line sets the flag back to false, so it is what re-enables input after a
            // load has started.
            isLoading = false;
            base.Reset();
            
        }

        /// <summary>
        /// This refreshes the camera and render helper without running animations or handling
        /// input.
        /// </summary>
        public override void MinimalUpdate(GameTime gameTime)
        {
            camera.Update(new Vector3(0, 0, 70), new Vector3(0, 0, 0), gameTime);
            MIRIZO3DRenderHelper.Update(camera.NormalizedForward, camera.ViewMatrix * camera.ProjectionMatrix);
            
        }

        #region LOADING
        protected override void loadContent()
        {
            //INIT CAMERA!
            camera = new Camera3D_Target(45, 1280, 720, 1, 5000);

            //LOAD MODELS
            model_main = Game1.Instance.Content.Load<Model>("Menus/LevelSelect/stageSelect_main");
            model_notInTrial = Game1.Instance.Content.Load<Model>("Menus/LevelSelect/stageSelect_notInTrial");
            model_gameBox = Game1.Instance.Content.Load<Model>("Menus/LevelSelect/stageSelect_gameBox");
            model_levelWheel = Game1.Instance.Content.Load<Model>("Menus/LevelSelect/stageSelect_levelWheel");
            model_preview = Game1.Instance.Content.Load<Model>("Menus/LevelSelect/stageSelect_levelPreview");

            //LOAD TEXTURES
            texture_main = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/menu_levelSelect");
            texture_arenaGrapple = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_grapple");
            texture_arenaGuppy = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_guppy");
            texture_arenaImpossible = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_impossible");
            texture_arenaLava = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_lava");
            texture_arenaManor = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_manor");
            texture_arenaShowdown = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_showdown");
            texture_arenaSpace = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_space");
            texture_arenaVoxel = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_voxel");
            texture_notInTrial = Game1.Instance.Content.Load<Texture2D>("Menus/LevelSelect/levSel_notInTrial");

            //SET CURRENT TEXTURE TO SOMETHING
            texture_currentLevel = texture_arenaVoxel;
        }

        #endregion

        #region UPDATING
        /// <summary>
        /// 45 degrees per item times eight items makes one full turn, so item 7 sits next to item 0
        /// on the wheel.
        /// </summary>
        private float RADIAN_ANGLE_BETWEEN_WHEEL_ITEMS
        {
            get { return MathHelper.ToRadians(45); }
        }

        public int ItemSelected
        {
            get { return itemSelected; }
            // Any value below 0 becomes 7 and any value above 7 becomes 0, so single steps wrap
            // around the wheel.
            set
            {
                itemSelected = value;
                if (itemSelected < 0)
                    itemSelected = ZERO_BASED_NUMBER_OF_LEVELS;
                if (itemSelected > ZERO_BASED_NUMBER_OF_LEVELS)
                    itemSelected = 0;
            }
        }


        protected override void mainUpdate(GameTime gameTime)
        {
            //RUN ANIMATIONS
            //GAME BOX ROTATION
            if (gameBoxRotation < desiredGameBoxRotation)
            {
                gameBoxRotation += GAME_BOX_ROTATE_SPEED;
                if (gameBoxRotation >= desiredGameBoxRotation)
                {
                    gameBoxRotation = desiredGameBoxRotation;
                    desiredGameBoxRotation = -15;
                }
            }
            if (gameBoxRotation > desiredGameBoxRotation)
            {
                gameBoxRotation -= GAME_BOX_ROTATE_SPEED;
                if (gameBoxRotation <= desiredGameBoxRotation)
                {
                    gameBoxRotation = desiredGameBoxRotation;
                    desiredGameBoxRotation = 15;
                }
            }
            //GAME BOX RAISING
            gameBoxOffset.X = 0;
            gameBoxOffset.Z = 0;
            if (gameBoxOffset.Y < desiredGameBoxY)
            {
                gameBoxOffset.Y += GAME_BOX_RAISE_SPEED;
                if (gameBoxOffset.Y >= desiredGameBoxY)
                {
                    gameBoxOffset.Y = desiredGameBoxY;
                    desiredGameBoxY = -2;
                }
            }
            if (gameBoxOffset.Y > desiredGameBoxY)
            {
                gameBoxOffset.Y -= GAME_BOX_RAISE_SPEED;
                if (gameBoxOffset.Y <= desiredGameBoxY)
                {
                    gameBoxOffset.Y = desiredGameBoxY;
                    desiredGameBoxY = 1;
                }
            }

            //UPDATE SRL RENDERING HELPER
            camera.Update(new Vector3(0, 0, 70), new Vector3(0, 0, 0), gameTime);
            MIRIZO3DRenderHelper.Update(camera.NormalizedForward, camera.ViewMatrix * camera.ProjectionMatrix);

            // This eases the wheel offset toward zero by 0.25 radians per update. A 45 degree
            // offset of about 0.785 reaches zero on the fourth update.
            if (wheelRotationOffset > 0)
            {
                wheelRotationOffset -= 0.25f;
                if (wheelRotationOffset <= 0)
                    wheelRotationOffset = 0;
            }
            if (wheelRotationOffset < 0)
            {
                wheelRotationOffset += 0.25f;
                if (wheelRotationOffset >= 0)
                    wheelRotationOffset = 0;
            }
            // This maps the wrapped index to its preview texture. The same index also selects the
            // trial entry and is passed to StartMatch.
            switch (ItemSelected)
            {
                case 0:// = ARENA_VOXEL:
                    
                    texture_currentLevel = texture_arenaVoxel;
                    break;
                case 1:// ARENA_SPACE:
                    
                    texture_currentLevel = texture_arenaSpace;
                    break;
                case 2:// ARENA_GUPPY:
                   
                    texture_currentLevel = texture_arenaGuppy;
                    break;
                case 3:// ARENA_IMPOSSIBLE:
                    
                    texture_currentLevel = texture_arenaImpossible;
                    break;
                case 4:// ARENA_GRAPPLE:
                    
                    texture_currentLevel = texture_arenaGrapple;
                    break;
                case 5:// ARENA_MANOR:
                    
                    texture_currentLevel = texture_arenaManor;
                    break;
                case 6:// ARENA_LAVA:
                    
                    texture_currentLevel = texture_arenaLava;
                    break;
                case 7:// ARENA_SHOWDOWN:
                    
                    texture_currentLevel = texture_arenaShowdown;
                    break;
                default:
                    texture_currentLevel = Game1.EmptyTexture;
                    break;
            }
        }
        protected override void moveLeft(PlayerIndex playerIndex)
        {
            if (isLoading)
                return;

            // Setting the offset to minus one step while the index drops by one leaves the drawn
            // wheel angle unchanged on this frame: from item 3, -45*3 becomes -45*2 - 45.
            // mainUpdate then eases the wheel to the new item. From item 0 the result is -360
            // degrees, which is the same pose.
            wheelRotationOffset = -RADIAN_ANGLE_BETWEEN_WHEEL_ITEMS;
            ItemSelected -= 1;
            MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_low");
        }
        protected override void moveRight(PlayerIndex playerIndex)
        {
            if (isLoading)
                return;

            // This mirrors moveLeft: an offset of plus one step cancels the index rising by one,
            // so the wheel turns smoothly the other way.
            wheelRotationOffset = RADIAN_ANGLE_BETWEEN_WHEEL_ITEMS;
            ItemSelected += 1;
            MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_low");
        }
        protected override void pressedStart(PlayerIndex playerIndex)
        {
            pressedA(playerIndex);
        }
        protected override void pressedA(PlayerIndex playerIndex)
        {
            if (isLoading)
                return;

            // In trial mode, a locked arena only plays a rejection sound, and the overlay drawn in
            // mainDraw marks the arena as unavailable.
            if (Guide.IsTrialMode && !arenaAvailableInTrial[ItemSelected])
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_LOW");
                return;
            }

            MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
            loadArenaAndPlayers();
        }

        protected override void pressedBack(PlayerIndex playerIndex)
        {
            pressedB(playerIndex);
        }
        protected override void pressedB(PlayerIndex playerIndex)
        {
            if (isLoading)
                return;

            Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
        }

        private void loadArenaAndPlayers()
        {
            // This guard means repeated confirms start only one load thread.
            if (isLoading)
                return;

            // The flag is set before the thread starts, so the input handlers refuse input at once
            // and mainDraw shows the overlay from the next draw.
            isLoading = true;
            System.Threading.ThreadStart start = new System.Threading.ThreadStart(() =>
            {
                // SetProcessorAffinity is XNA's Xbox 360 thread call; here it pins the loader to
                // hardware thread 5.
                System.Threading.Thread.CurrentThread.SetProcessorAffinity(new int[] { 5 });
                // ItemSelected is read when the thread runs, not when it is created. Since
                // isLoading has locked input, it still holds the chosen arena.
                GameState_Playing.GetInstance().StartMatch(ItemSelected);
            });
            System.Threading.Thread thread = new System.Threading.Thread(start);
            thread.Start();
        }
        #endregion

        #region DRAWING
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The draw order is menu frame, preview, wheel and box, with the trial overlay drawn
            // last on top.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_main, Matrix.Identity, texture_main);
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_preview, Matrix.Identity, texture_currentLevel);
            // The wheel angle is minus 45 degrees per item plus the easing offset, applied before
            // the wheel is moved to its place in the menu.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_levelWheel,
                Matrix.CreateRotationY(-RADIAN_ANGLE_BETWEEN_WHEEL_ITEMS * ItemSelected + wheelRotationOffset) *
                Matrix.CreateTranslation(new Vector3(-20.7f, -11.284f, 0.076f)), texture_main);
            // gameBoxRotation is kept in degrees and converted to radians here, and the bob offset
            // is added to the box's resting position.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_gameBox,
                Matrix.CreateRotationY(MathHelper.ToRadians(gameBoxRotation)) *
                Matrix.CreateTranslation(new Vector3(-20.576f, 5.593f, -0.042f) + gameBoxOffset), texture_currentLevel);

            //If in Trial Mode and arena is not supported, render NOT AVAILABLE IN TRIAL OVERLAY
            if (Guide.IsTrialMode && !arenaAvailableInTrial[ItemSelected])
                MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_notInTrial, Matrix.Identity, texture_notInTrial);


            //If loading overlay, draw it!
            spriteBatch.Begin();
            // Black at alpha 192 of 255 covers the whole 1280 by 720 screen to dim the menu while
            // the match loads.
            if(isLoading)
                spriteBatch.Draw(Game1.EmptyTexture, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, 192));
            spriteBatch.End();
        }
        #endregion
    }
}
