/*
 * Shows the credits as one full-screen image under the menu music, and goes back to the main menu
 * with the back sound when a controller presses B or Back.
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
    public class GameState_Credits : GameState
    {
        /// <summary>
        /// Made on the first GetInstance call and kept for the rest of the run; the private
        /// constructor leaves GetInstance as the only way to reach it.
        /// </summary>
        private static GameState_Credits instance;
        Texture2D texture_credits;
#region "singleton Pattern"
        private GameState_Credits()
        {
            menuMusic = "Music_Menu";
        }
#endregion
        public static GameState_Credits GetInstance()
        {
            if (instance == null)
                instance = new GameState_Credits();
            return instance;
        }
        protected override void loadContent()
        {
            texture_credits = Game1.Instance.Content.Load<Texture2D>("Menus/Credits/menu_credits");
        }
        #region update / draw
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            // Drawn at its own size from the top-left corner; white leaves the image's colours
            // untinted.
            spriteBatch.Draw(texture_credits, Vector2.Zero, Color.White);
            spriteBatch.End();
        }
        #endregion
        #region Controls
        protected override void pressedBack(PlayerIndex playerIndex)
        {
            // Back is routed to B, so both buttons leave the same way.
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
