/*
 * Runs the title menu: a list of up to six entries navigated with up and down, drawn over two
 * faint tiled layers that drift diagonally at different speeds. The ItemSelected setter is where
 * the selection gets clamped. Reset and every mainUpdate reassign the selection to itself, so a
 * change in trial status pulls it back into range. Confirming an entry tries a purchase, switches
 * to another state singleton, or exits. A failed purchase starts errorTimer, which keeps an error
 * panel on screen until it counts down.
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
    public class GameState_MainMenu : GameState
    {
        /// <summary>
        /// Milliseconds the purchase error panel stays visible after PurchaseGame returns false.
        /// </summary>
        private const int ERROR_DISPLAY_TIME = 2500;//2.5 seconds

        private static GameState_MainMenu instance;
        Texture2D texture_mainMenuBG;
        Texture2D texture_mainMenuFG;
        Texture2D texture_menuElements;
        Texture2D texture_scrollingBG;
        /// <summary>
        /// Row index into the menu art. Row 0 is the purchase entry, allowed only in trial mode,
        /// and row 5 is exit.
        /// </summary>
        int itemSelected = 1;
        int errorTimer = 0;

        /// <summary>
        /// Offsets of the two scrolling tile layers. The fast layer starts at (128, 256), so its
        /// tiles don't line up with the slow layer.
        /// </summary>
        Vector2 menuPositionSlow = Vector2.Zero;
        Vector2 menuPositionFast = new Vector2(128f, 256f);
        /// <summary>
        /// Added to the slow layer once per background update, and added twice over to the fast
        /// layer.
        /// </summary>
        Vector2 MENU_SCROLL_SPEED = new Vector2(-.7f, .3f);
#region "singleton Pattern"
        private GameState_MainMenu()
        {
            menuMusic = "Music_Menu";
        }
#endregion
        public static GameState_MainMenu GetInstance()
        {
            if (instance == null)
                instance = new GameState_MainMenu();
            return instance;
        }
        protected override void loadContent()
        {
            

            texture_mainMenuBG = Game1.Instance.Content.Load<Texture2D>("Menus/MainMenu/menu_main");
            texture_mainMenuFG = Game1.Instance.Content.Load<Texture2D>("Menus/MainMenu/mainMenu_menu");
            texture_menuElements = Game1.Instance.Content.Load<Texture2D>("Menus/MainMenu/menu_main_elements");
            texture_scrollingBG = Game1.Instance.Content.Load<Texture2D>("Menus/MainMenu/scrollingBG");
        }
        public override void Reset()
        {
            errorTimer = 0;
            ItemSelected = ItemSelected;//keeps selection in bounds.
            base.Reset();
        }
        public int ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // Clamps into 1..5, or into 0..5 in trial mode. Setting 7 gives 5, setting 0
                // outside trial mode gives 1, and setting -1 in trial mode gives 0.
                itemSelected = value;
                if (itemSelected > 5)
                    itemSelected = 5;

                if (Guide.IsTrialMode)//TRIAL HACK!
                {
                    if (itemSelected < 0)//trial mode
                        itemSelected = 0;
                }
                else
                {
                    if (itemSelected < 1)//not trial mode
                        itemSelected = 1;
                }
            }
        }
        #region update / draw
        protected override void backgroundUpdate(GameTime gameTime)
        {
            //update menu scroll
            menuPositionSlow += MENU_SCROLL_SPEED;
            // Wrapping by exactly one 512-pixel tile keeps the pattern continuous. The slow X
            // falls 0.7 per update, so on the 732nd update it reaches about -512.4 and jumps back
            // by 512.
            if (menuPositionSlow.X < -512)
                menuPositionSlow.X += 512;
            if (menuPositionSlow.Y > 512)
                menuPositionSlow.Y -= 512;
            menuPositionFast += MENU_SCROLL_SPEED * 2;
            if (menuPositionFast.X < -512)
                menuPositionFast.X += 512;
            if (menuPositionFast.Y > 512)
                menuPositionFast.Y -= 512;

            base.backgroundUpdate(gameTime);
        }
        protected override void mainUpdate(GameTime gameTime)
        {
            ItemSelected = ItemSelected;//keeps selection within bounds.
            
            if (errorTimer > 0)
            {
                errorTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }

            base.mainUpdate(gameTime);
        }
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            // NonPremultiplied blending lets the alpha 32 tint below draw the scrolling tiles at
            // roughly one eighth opacity.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(texture_mainMenuBG, Vector2.Zero, Color.White);
            // A 4 by 5 grid of 512-pixel tiles. Rows start at -1 so that a tile sits above the
            // offset, which drifts downward by up to 512 before wrapping.
            for (int x = 0; x < 4; ++x)
            {
                for (int y = -1; y < 4; ++y)
                    spriteBatch.Draw(texture_scrollingBG, menuPositionSlow + new Vector2(512 * x, 512 * y), new Color(255, 255, 255, 32));
            }
            for (int x = 0; x < 4; ++x)
            {
                for (int y = -1; y < 4; ++y)
                    spriteBatch.Draw(texture_scrollingBG, menuPositionFast + new Vector2(512 * x, 512 * y), new Color(255, 255, 255, 32));
            }
            
            
            
            spriteBatch.Draw(texture_mainMenuFG, Vector2.Zero, Color.White);
            
            // In trial mode the purchase entry is drawn as an extra line at row 0, the top of the
            // list.
            if (Guide.IsTrialMode)//TRIAL HACK!
                spriteBatch.Draw(texture_menuElements, new Vector2(693, 321), new Rectangle(77, 66, 530, 54), Color.White);
            // The highlight is cut from the elements sheet at one 54-pixel row per item and placed
            // with the same spacing. For example, ItemSelected 2 takes source y 123 and draws it
            // at screen y 429.
            spriteBatch.Draw(texture_menuElements, new Vector2(693, 321 + ItemSelected * (54)), new Rectangle(617, 15 + ItemSelected * 54, 530, 54), Color.White);
            
            // The error panel shows for as long as errorTimer stays positive after a failed
            // purchase.
            if (errorTimer > 0)
                spriteBatch.Draw(texture_menuElements, new Vector2(92, 436), new Rectangle(16, 130, 600, 210), Color.White);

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
            ItemSelected -= 1;
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_HI");
        }
        protected override void moveDown(PlayerIndex playerIndex)
        {
            ItemSelected += 1;
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_MED");
        }
        protected override void pressedStart(PlayerIndex playerIndex)
        {
            pressedA(playerIndex);
        }
        protected override void pressedA(PlayerIndex playerIndex)
        {
            // Case 0 is the trial-mode purchase entry; cases 1 to 4 switch to another state's
            // singleton.
            switch(ItemSelected)
            {
                case 0:
                    // A false return from PurchaseGame shows the error panel for 2.5 seconds.
                    if (!Game1.Instance.PurchaseGame(playerIndex))
                        errorTimer = ERROR_DISPLAY_TIME;
                    break;
                case 1:
                    Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
                    break;
                case 2:
                    Game1.Instance.ChangeGameState(GameState_Options.GetInstance());
                    break;
                case 3:
                    Game1.Instance.ChangeGameState(GameState_HowToPlay.GetInstance());
                    break;
                case 4:
                    Game1.Instance.ChangeGameState(GameState_Credits.GetInstance());
                    break;
                case 5:
                    Game1.Instance.Exit();
                    break;
            }
            
            // Plays after every choice, including exit.
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
        }
        protected override void pressedBack(PlayerIndex playerIndex)
        {
            // Back is routed to pressedB, which does nothing on this screen.
            pressedB(playerIndex);
        }
        protected override void pressedB(PlayerIndex playerIndex)
        {
        }
        protected override void pressedX(PlayerIndex playerIndex)
        {
            
        }
        protected override void pressedY(PlayerIndex playerIndex)
        {
            
        }
        #endregion
    }
}
