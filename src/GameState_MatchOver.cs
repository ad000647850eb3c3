/*
 * Shows the results of a match in a 3D scene. The four player slots stand on podiums, the winner
 * is raised and plays a victory animation, and each present player's score is printed below.
 * SetWinningPlayer records which slot won. Reset re-aims the camera and render helper, parks the
 * players and clears particles before the screen appears. mainUpdate poses every present player
 * each frame and plays the match-over sound once. mainDraw renders the background, podiums,
 * players and particles before the 2D score overlay, and any face button leaves for character
 * select.
 */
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
    public class GameState_MatchOver : GameState
    {
        private static GameState_MatchOver instance;
        /// <summary>
        /// Created in loadContent, so Reset, update and draw all need content to have been loaded
        /// first.
        /// </summary>
        private Camera3D_Target camera;
        /// <summary>
        /// Y used for the winner in place of the -25 in menuPositions. This places the winner and
        /// their podium 9 units higher than the others.
        /// </summary>
        private const int WINNER_RAISE_HEIGHT = -16;
        private Model model_standOne;
        private Model model_standTwo;
        private Model model_standThree;
        private Model model_standFour;
        private Model model_bg;
        private Texture2D texture_victory;
        private Texture2D texture_matchOver;
        private SpriteFont matchOverFont;
        /// <summary>
        /// Base positions for slots 0 to 3, spaced along X. Filled in loadContent and indexed by
        /// player slot.
        /// </summary>
        private List<Vector3> menuPositions = new List<Vector3>(4);
        /// <summary>
        /// Lets mainUpdate play the match-over sound on its first frame only; Reset clears it
        /// again.
        /// </summary>
        private bool soundPlayed = false;

        /// <summary>
        /// -1 means no slot is raised, because the slot loops only run from 0 to 3.
        /// </summary>
        private int winningPlayer = -1;//who is the winning player we should draw.

        #region "singleton Pattern"
        private GameState_MatchOver()
        {
            
        }
        #endregion
        public static GameState_MatchOver GetInstance()
        {
            if (instance == null)
                instance = new GameState_MatchOver();
            return instance;
        }
        protected override void loadContent()
        {
            camera = new Camera3D_Target(45f, 1280f, 720f, 1f, 5000f);
            matchOverFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/MatchOverFont");
            texture_matchOver = Game1.Instance.Content.Load<Texture2D>("Menus/MatchOver/menu_charSelect");
            texture_victory = Game1.Instance.Content.Load<Texture2D>("Menus/MatchOver/menu_matchOver");
            model_standOne = Game1.Instance.Content.Load<Model>("Menus/MatchOver/matchOver_playerOne");
            model_standTwo = Game1.Instance.Content.Load<Model>("Menus/MatchOver/matchOver_playerTwo");
            model_standThree = Game1.Instance.Content.Load<Model>("Menus/MatchOver/matchOver_playerThree");
            model_standFour = Game1.Instance.Content.Load<Model>("Menus/MatchOver/matchOver_playerFour");
            model_bg = Game1.Instance.Content.Load<Model>("Menus/MatchOver/matchOver_bg");

            // Cleared first, so loading content again does not append a second set of four
            // positions.
            menuPositions.Clear();
            menuPositions.Add(new Vector3(-39f, -25f, 15f));

            menuPositions.Add(new Vector3(-13f, -25f, 15f));

            menuPositions.Add(new Vector3(13f, -25f, 15f));

            menuPositions.Add(new Vector3(39f, -25f, 15f));
        }
        /// <summary>
        /// Runs the camera, the render helper and each player's MenuUpdate once with an empty
        /// GameTime, so they all have state before the first draw. Players are placed at Z 5000
        /// with animation 0 until mainUpdate poses them.
        /// </summary>
        public override void Reset()
        {
            //update camera
            camera.Update(new Vector3(0f,0f,100f), new Vector3(0, 0, 0f), new GameTime());

            //Update MIRIZO3DRenderHelper
            MIRIZO3DRenderHelper.Update(camera.NormalizedForward, camera.ViewMatrix * camera.ProjectionMatrix);

            //Update Characters
            foreach (Player p in Game1.Instance.PlayerList)
            {
                // Empty slots in PlayerList are null and are skipped.
                if (p != null)
                    p.MenuUpdate(Matrix.CreateTranslation(0,0, 5000f), camera, 0, new GameTime());
            }
            //clear particles
            MIRIZOParticleEngine3D.GetInstance().ResetParticles();

                    //update particles
            MIRIZOParticleEngine3D.GetInstance().Update(new GameTime(), camera);

            soundPlayed = false;

            base.Reset();
        }
        public void SetWinningPlayer(int winningPlayer)
        {
            // Anything outside 0..3 is stored as -1; for example, 4 becomes -1 and no podium is
            // raised.
            if (winningPlayer > 3 || winningPlayer < 0)
                winningPlayer = -1;
            this.winningPlayer = winningPlayer;
        }
        #region update / draw
        protected override void mainUpdate(GameTime gameTime)
        {
            //update camera
            camera.Update(new Vector3(0f, 0f, 100f), new Vector3(0, 0, 0f), gameTime);

            //Update MIRIZO3DRenderHelper
            MIRIZO3DRenderHelper.Update(camera.NormalizedForward, camera.ViewMatrix * camera.ProjectionMatrix);

            //Update Characters
            for (int x = 0; x < 4; ++x)
            {
                // PlayerList is read at indices 0 to 3, so it must hold at least four entries,
                // with null for unused slots.
                if (Game1.Instance.PlayerList[x] == null)
                    continue;

                Vector3 posToDrawAt = menuPositions[x];
                int animationIndex = (int)Player.AnimationType.Defeat;//no power animation

                // The winner is lifted to WINNER_RAISE_HEIGHT and switches from the Defeat
                // animation to the Victory animation.
                if (x == winningPlayer)
                {
                    posToDrawAt.Y = WINNER_RAISE_HEIGHT;
                    animationIndex = (int)Player.AnimationType.Victory;//power animation
                }

                // XNA multiplies row vectors, so the 30-degree turn about Y is applied before the
                // move to the slot position.
                Game1.Instance.PlayerList[x].MenuUpdate(Matrix.CreateRotationY(MathHelper.ToRadians(30))
                                                        * Matrix.CreateTranslation(posToDrawAt),
                                                        camera, animationIndex, gameTime);
            }
            // Guarded by soundPlayed, so the sound plays once per Reset rather than every frame.
            if (!soundPlayed)
            {
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_MATCHOVER");
                soundPlayed = true;
            }
            MIRIZOParticleEngine3D.GetInstance().Update(gameTime, camera);

            base.mainUpdate(gameTime);
        }
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // The 3D passes come first, so the SpriteBatch overlay begun below draws on top of
            // them.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_bg, Matrix.Identity, texture_matchOver);

            // Podiums are drawn for all four slots whether or not a player fills them. Only the
            // winner's podium is raised, matching the lift given to that player in mainUpdate.
            Vector3 posToDrawAt = menuPositions[0];
            if (winningPlayer == 0)
                posToDrawAt.Y = WINNER_RAISE_HEIGHT;
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_standOne, Matrix.CreateTranslation(posToDrawAt), texture_matchOver);


             posToDrawAt = menuPositions[1];
            if (winningPlayer == 1)
                posToDrawAt.Y = WINNER_RAISE_HEIGHT;
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_standTwo, Matrix.CreateTranslation(posToDrawAt), texture_matchOver);


             posToDrawAt = menuPositions[2];
            if (winningPlayer == 2)
                posToDrawAt.Y = WINNER_RAISE_HEIGHT;
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_standThree, Matrix.CreateTranslation(posToDrawAt), texture_matchOver);


             posToDrawAt = menuPositions[3];
            if (winningPlayer == 3)
                posToDrawAt.Y = WINNER_RAISE_HEIGHT;
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_standFour, Matrix.CreateTranslation(posToDrawAt), texture_matchOver);

            for (int x = 0; x < 4; ++x)
            {
                if (Game1.Instance.PlayerList[x] == null)
                    continue;

                Game1.Instance.PlayerList[x].Draw();
            }

            //draw particles
            MIRIZOParticleEngine3D.GetInstance().Draw(camera);

            spriteBatch.Begin();

            spriteBatch.Draw(texture_victory, Vector2.Zero, Color.White);
            
            // Score labels are centred at fixed X positions of 230, 505, 775 and 1050, one per
            // slot, each in its own colour.
            if(Game1.Instance.PlayerList[0] != null)
                MIRIZOUtility.DrawStringCentered(spriteBatch, matchOverFont, "SCORE: "+Game1.Instance.PlayerList[0].Score.ToString(), new Vector2(230, 655), new Color(153, 250, 153));
            if (Game1.Instance.PlayerList[1] != null)
                MIRIZOUtility.DrawStringCentered(spriteBatch, matchOverFont, "SCORE: " + Game1.Instance.PlayerList[1].Score.ToString(), new Vector2(505, 655), new Color(251, 169, 153));
            if (Game1.Instance.PlayerList[2] != null)
                MIRIZOUtility.DrawStringCentered(spriteBatch, matchOverFont, "SCORE: " + Game1.Instance.PlayerList[2].Score.ToString(), new Vector2(775, 655), new Color(251, 252, 153));
            if (Game1.Instance.PlayerList[3] != null)
                MIRIZOUtility.DrawStringCentered(spriteBatch, matchOverFont, "SCORE: " + Game1.Instance.PlayerList[3].Score.ToString(), new Vector2(1050, 655), new Color(153, 202, 253));
            spriteBatch.End();
        }
        #endregion
        #region Controls
        protected override void moveLeft(PlayerIndex playerIndex)
        {
            
        }
        protected override void moveRight(PlayerIndex playerIndex)
        {
            
        }
        protected override void moveUp(PlayerIndex playerIndex)
        {

        }
        protected override void moveDown(PlayerIndex playerIndex)
        {

        }
        protected override void pressedStart(PlayerIndex playerIndex)
        {
            pressedA(playerIndex);
        }
        /// <summary>
        /// Every face button, Start and Back lead to character select. A and B, and Start and Back
        /// through them, also play the confirm sound; X and Y switch silently.
        /// </summary>
        protected override void pressedA(PlayerIndex playerIndex)
        {
            Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
        }
        protected override void pressedBack(PlayerIndex playerIndex)
        {
            pressedB(playerIndex);
        }
        protected override void pressedB(PlayerIndex playerIndex)
        {
            Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
        }
        protected override void pressedX(PlayerIndex playerIndex)
        {
            Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
        }
        protected override void pressedY(PlayerIndex playerIndex)
        {
            Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
        }
        #endregion
    }
}
