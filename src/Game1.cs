/*
 * Runs the game's top-level loop. It sets up a 1280x720 back buffer, loads shared fonts and
 * models, creates the engine singletons and every game-state singleton, and holds global settings
 * that other classes read through static fields. Each frame it updates rumble and audio, then
 * either advances a black fade transition or fully updates the current state; Draw renders the
 * state and then the fade overlay. ChangeGameState only queues a state: the swap happens once the
 * screen is fully black, followed by Reset and a fade back in. It also keeps four player slots
 * indexed by PlayerIndex.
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

namespace Avatar_Rumble_2
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region "Encapsulation Stuff"

        public List<Player> PlayerList
        {
            get { return playerList; }
        }

        public static Game1 Instance
        {
            get { return instance; }
        }

        #endregion

        #region "Public Static Game Settings"

        /// <summary>
        /// These are plain mutable statics, so a change made anywhere applies to every later
        /// reader. Arena_ImpossibleGame, for one, reads HAZARDS_ON when it populates its level.
        /// </summary>
        public static int MAX_LIVES = 3;
        public static int MAX_HEALTH = 100;
        public static bool HAZARDS_ON = true;
        public static Vector3 GRAVITY = new Vector3(0, -0.125f, 0);
        public static int VOLUME_MUSIC = 8;
        public static int VOLUME_SFX = 8;

        public static bool DEBUG_DRAW_WORLD_COLLISION_MODELS = false;

        public static float THUMBSTICK_MENU_THRESHHOLD = 0.35f;

        public static PlayerIndex ControllingPlayer = PlayerIndex.One;

        /// <summary>
        /// A single shared generator, so callers do not each create their own System.Random.
        /// </summary>
        public static System.Random RandomNumber = new System.Random();

        #endregion

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// A second content manager on the same root folder, which arenas such as
        /// Arena_ImpossibleGame load their assets through.
        /// </summary>
        public ContentManager ContentDynamic;

        public static BloomPostprocess.BloomComponent Bloom;
        public static Camera3D_AvatarRumbleGameplay Camera;
        public static Arena CurrentArena;

        //singleton
        private static Game1 instance;

        public static Texture2D EmptyTexture;
        public static SpriteFont GameFont;
        public static Model CubeModel;
        public static Model PlaneModel;
        public static Model SphereModel;

        /// <summary>
        /// newState holds a requested state until updateTransition finishes the fade-out and swaps
        /// it in.
        /// </summary>
        private GameState currentState;
        private GameState newState;

        /// <summary>
        /// The capacity of 4 does not add elements; Initialize adds the four null slots that the
        /// PlayerIndex lookups rely on.
        /// </summary>
        private List<Player> playerList = new List<Player>(4);

        /// <summary>
        /// fadeAlpha is the overlay's alpha from 0 to 255. fadeOut tells whether it is rising
        /// (fading out) or falling back to 0.
        /// </summary>
        private bool fadeOut = false;
        private byte fadeAlpha = 0;

        /// <summary>
        /// instance is set last, so Game1.Instance is only available once the graphics manager and
        /// both content managers exist.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            ContentDynamic = new ContentManager(Services);
            ContentDynamic.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            graphics.ApplyChanges();

            Components.Add(new GamerServicesComponent(this));

            instance = this;
        }

        protected override void Initialize()
        {
            Bloom = new BloomPostprocess.BloomComponent(this);
            Components.Add(Bloom);

            // Four nulls make indices 0 to 3 valid, so AddPlayer and RemovePlayer can assign by
            // PlayerIndex without the list indexer throwing.
            playerList.Add(null);
            playerList.Add(null);
            playerList.Add(null);
            playerList.Add(null);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            GameFont = Content.Load<SpriteFont>("Common/font");

            EmptyTexture = Content.Load<Texture2D>("Common/fade");
            CubeModel = Content.Load<Model>("Common/cube");
            PlaneModel = Content.Load<Model>("Common/plane");
            SphereModel = Content.Load<Model>("Common/sphere");

            //init singletons now
            MIRIZOAudioEngine.GetInstance();
            MIRIZORumbleEngine.GetInstance();
            MIRIZOEntityFactory.GetInstance();
            MIRIZOParticleEngine3D.GetInstance();
            MIRIZO3DRenderHelper.GetInstance();

            // The 1280 and 720 here match the back buffer size set in the constructor.
            Camera = new Camera3D_AvatarRumbleGameplay(45.0f, 1280, 720, 1.0f, 5000.0f);
            // A default arena exists from startup, before any level is chosen.
            CurrentArena = new Arena_FrequencyShowdown();

            //singleton the gamestates now, so they are loaded up everytime
            GameState_Splash.GetInstance();
            GameState_Loading.GetInstance();
            GameState_MainMenu.GetInstance();
            GameState_Options.GetInstance();
            GameState_Credits.GetInstance();
            GameState_HowToPlay.GetInstance();
            GameState_CharacterSelect.GetInstance();
            GameState_LevelSelect.GetInstance();
            GameState_Playing.GetInstance();
            GameState_MatchOver.GetInstance();

            MiniGameState_GetReady.GetInstance();
            MiniGameState_KO.GetInstance();
            MiniGameState_Pause.GetInstance();

            // The splash state starts with fadeAlpha 0 and fadeOut false, so no transition runs on
            // the first frame.
            currentState = GameState_Splash.GetInstance();
        }

        protected override void UnloadContent()
        {

        }

        /// <summary>
        /// Rumble and audio are updated every frame, including during transitions.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            MIRIZORumbleEngine.GetInstance().Update(gameTime);
            MIRIZOAudioEngine.GetInstance().Update(gameTime);

            // During a fade the state only gets MinimalUpdate, so its full logic is paused until
            // the fade has finished.
            if (updateTransition(gameTime))
            {
                currentState.MinimalUpdate(gameTime);
                base.Update(gameTime);
                return;
            }

            currentState.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            //this is bloompostprocess, it's gotta go here! remove this line and it will crash!
            Bloom.BeginDraw();

            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.Clear(Color.Black);

            currentState.Draw(spriteBatch);

            //transition
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, DepthStencilState.Default, RasterizerState.CullCounterClockwise);
            // Drawn after the state with alpha fadeAlpha, so 0 leaves the frame visible and 255
            // covers it fully in black.
            spriteBatch.Draw(EmptyTexture, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, (int)fadeAlpha));
            spriteBatch.End();

            base.Draw(gameTime);
        }

        #region "Game States"

        public GameState CurrentState
        {
            get { return currentState; }
        }

        public byte FadeAlpha
        {
            get { return fadeAlpha; }
            set { fadeAlpha = value; }
        }

        /// <summary>
        /// A null request is ignored and leaves any transition already in progress unchanged.
        /// </summary>
        public void ChangeGameState(GameState gameState)
        {
            if (gameState == null)
                return;

            newState = gameState;
            fadeOut = true;
            // Starting from 1 puts updateTransition on its fade-out branch. A request made during
            // a fade-in restarts the fade-out from 1.
            fadeAlpha = 1;
        }

        /// <summary>
        /// Returns true on every frame of a transition, fade-out or fade-in, and false only once
        /// alpha is back to 0 with no fade-out pending.
        /// </summary>
        private bool updateTransition(GameTime gameTime)
        {
            if (fadeOut)
            {
                // The sum is checked as a float before it is added, so the byte never wraps past
                // 255. For example, with 16 ms frames the step is 9.6, truncated to 9 when added.
                if ((int)(fadeAlpha + (gameTime.ElapsedGameTime.Milliseconds * 0.6f)) < 255)
                {
                    fadeAlpha += (byte)(gameTime.ElapsedGameTime.Milliseconds * 0.6f);
                }
                else
                {
                    // The state swap happens only here, at full black, so the change of state is
                    // never visible on screen.
                    fadeAlpha = 255;
                    fadeOut = false;
                    if (newState != null)
                    {
                        currentState = newState;
                        currentState.Reset();
                        newState = null;
                    }
                }

                // Rumbles are stopped on every transition frame, not just once.
                MIRIZORumbleEngine.GetInstance().StopAllRumbles(); 
                return true;
            }
            else if (fadeAlpha > 0)
            {
                // The fade-in mirrors the fade-out: the subtraction is checked before it is
                // applied, so alpha stops at 0 rather than wrapping below it.
                if ((int)(fadeAlpha - (gameTime.ElapsedGameTime.Milliseconds * 0.6f)) > 0)
                {
                    fadeAlpha -= (byte)(gameTime.ElapsedGameTime.Milliseconds * 0.6f);
                }
                else
                {
                    fadeAlpha = 0;
                }

                MIRIZORumbleEngine.GetInstance().StopAllRumbles();
                return true;
            }

            return false;
        }

        #endregion

        #region "Player Stuff"

        /// <summary>
        /// The factory builds the player. An avatar player whose model is missing or disposed gets
        /// a randomly generated avatar instead.
        /// </summary>
        public void AddPlayer<T>(PlayerIndex playerIndex, AvatarRenderer avatarModel) where T : Player, new()
        {
            Player player = MIRIZOEntityFactory.GetInstance().MakePlayer<T>(playerIndex);

            if (player is Player_Avatar)
            {
                if (avatarModel == null || avatarModel.IsDisposed)
                    avatarModel = new AvatarRenderer(AvatarDescription.CreateRandom());

                ((Player_Avatar)player).SetAvatarModel(avatarModel);
            }

            // This overwrites whatever was already in the slot for that index.
            playerList[(int)playerIndex]= player;
        }

        /// <summary>
        /// The slot is nulled rather than removed, so the list stays four long and other indices
        /// keep their places.
        /// </summary>
        public void RemovePlayer(PlayerIndex playerIndex)
        {
            playerList[(int)playerIndex] = null;
        }

        /// <summary>
        /// Returns false without opening the marketplace if the Guide is already showing, no gamer
        /// is signed in at that index, or the gamer may not purchase content.
        /// </summary>
        public bool PurchaseGame(PlayerIndex playerIndex)
        {
            if (Guide.IsVisible)
                return false;

            var gamer = Gamer.SignedInGamers[playerIndex];

            if (gamer == null)
                return false;

            if (!gamer.Privileges.AllowPurchaseContent)
                return false;

            // Attempt to launch the purchase UI.

            try
            {
                Guide.ShowMarketplace(playerIndex);

                return true;
            }
            catch (GamerPrivilegeException)
            {
                // If the user does not have permission to purchase content, the
                // GamerPrivilegeException exception will be thrown. The app can
                // handle this error by showing the signin UI to allow an alternate
                // gamer to sign in.

                Guide.ShowSignIn(1, false);

                // false is returned even though the sign-in UI has been opened.
                return false;
            }
        }

        #endregion
    }
}
