/*
 * Shows the how-to-play instructions as a single full-screen picture with the menu music playing;
 * B or Back on any controller returns to the main menu and plays the back sound.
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
    public class GameState_HowToPlay : GameState
    {
        /// <summary>
        /// Created lazily by GetInstance and then reused, so the texture is loaded for one shared
        /// object only.
        /// </summary>
        private static GameState_HowToPlay instance;
        Texture2D texture_howToPlay;
#region "singleton Pattern"
        private GameState_HowToPlay()
        {
            menuMusic = "Music_Menu";
        }
#endregion
        public static GameState_HowToPlay GetInstance()
        {
            if (instance == null)
                instance = new GameState_HowToPlay();
            return instance;
        }
        protected override void loadContent()
        {
            texture_howToPlay = Game1.Instance.Content.Load<Texture2D>("Menus/HowToPlay/menu_howToPlay");
        }
        #region update / draw
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            // Drawn unscaled at the top-left corner; white means no tint is applied.
            spriteBatch.Draw(texture_howToPlay, Vector2.Zero, Color.White);
            spriteBatch.End();
        }
        #endregion
        #region Controls
        protected override void pressedBack(PlayerIndex playerIndex)
        {
            // Back does exactly what B does.
            pressedB(playerIndex);
        }
        protected override void pressedB(PlayerIndex playerIndex)
        {
            Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
        }
        #endregion
    }
}
