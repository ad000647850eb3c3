/*
 * Overlays a pause screen on the running state: it dims the view, draws the pause art and flags
 * its parent to freeze while it is open. Start closes the overlay; Back leaves for the character
 * select screen.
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
    public class MiniGameState_Pause : MiniGameState
    {
        private static MiniGameState_Pause instance;
        private Texture2D texture_paused;
#region "singleton Pattern"
        private MiniGameState_Pause()
        {
            freezeParentWhileActive = true;
        }
#endregion
        public static MiniGameState_Pause GetInstance()
        {
            if (instance == null)
                instance = new MiniGameState_Pause();
            return instance;
        }
        protected override void loadContent()
        {
            texture_paused = Game1.Instance.Content.Load<Texture2D>("Menus/Paused/paused_menu");
        }
        #region update / draw
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            // A 1280 by 720 black rectangle at alpha 128 dims the whole screen to about half
            // brightness before the pause art goes on top.
            spriteBatch.Draw(Game1.EmptyTexture,
                new Rectangle(0, 0, 1280, 720),
                new Color(0, 0, 0, 128));
            spriteBatch.Draw(texture_paused,
                Vector2.Zero,
                Color.White);
            spriteBatch.End();
            base.Draw(spriteBatch);
        }
        #endregion
        #region controller input

        protected override void pressedStart(PlayerIndex playerIndex)
        {
            close();
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
        }
        /// <summary>
        /// Changes state directly instead of closing, so the paused match is left behind.
        /// </summary>
        protected override void pressedBack(PlayerIndex playerIndex)
        {
            Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance());
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
        }
        #endregion
    }
}
