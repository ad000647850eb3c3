/*
 * Lets any controller pick one of two volume settings with up and down and change it with left and
 * right, showing each step at once and passing it to the audio engine. The levels are kept in
 * Game1.VOLUME_MUSIC and Game1.VOLUME_SFX as whole steps from 0 to 10, so they outlast this
 * screen; B or Back returns to the main menu.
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
    public class GameState_Options : GameState
    {
        /// <summary>
        /// Volumes are whole steps; the audio engine is given a tenth of the step, so 0 to 10
        /// becomes 0.0 to 1.0.
        /// </summary>
        private const int VOLUME_MIN = 0;
        private const int VOLUME_MAX = 10;

        private static GameState_Options instance;
        Texture2D texture_options;
        SpriteFont menuFont;
        int itemSelected = 0;//0 music volume, 1 sfx volume
#region "singleton Pattern"
        private GameState_Options()
        {
            menuMusic = "Music_Menu";
        }
#endregion
        public static GameState_Options GetInstance()
        {
            if (instance == null)
                instance = new GameState_Options();
            return instance;
        }
        protected override void loadContent()
        {
            texture_options = Game1.Instance.Content.Load<Texture2D>("Menus/Options/menu_options");
            menuFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/MenuFont");
        }
        public int ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // Clamping stops the cursor at the ends instead of wrapping: moving up from 0
                // gives -1, which becomes 0 again.
                itemSelected = (int)MathHelper.Clamp(value, 0, 1);
            }
        }
        #region update / draw
        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(texture_options, Vector2.Zero, Color.White);
            // Both lines are centered on x = 640, one above the other; the selected line is white
            // and the other gray.
            MIRIZOUtility.DrawStringCentered(spriteBatch, menuFont, getMenuString(0, "MUSIC VOLUME", Game1.VOLUME_MUSIC), new Vector2(640, 310), getMenuColor(0));
            MIRIZOUtility.DrawStringCentered(spriteBatch, menuFont, getMenuString(1, "SOUND VOLUME", Game1.VOLUME_SFX), new Vector2(640, 430), getMenuColor(1));
            spriteBatch.End();
        }
        private string getMenuString(int item, string setting, int volume)
        {
            // The selected line puts arrows around its number; the other line gets spaces in their
            // place, so its text keeps nearly the same width.
            if (item == ItemSelected)
                return setting + "   < " + volume.ToString() + " >";
            return setting + "     " + volume.ToString() + "  ";
        }
        private Color getMenuColor(int item)
        {
            if (item == ItemSelected)
                return Color.White;
            return Color.Gray;
        }
        #endregion
        #region Controls
        private void changeVolume(int amount)
        {
            if (ItemSelected == 0)
            {
                // Example: music at 10 and one step right gives 11, which is clamped back to 10,
                // and the engine is set to 10 * 0.1 = 1.0.
                Game1.VOLUME_MUSIC = (int)MathHelper.Clamp(Game1.VOLUME_MUSIC + amount, VOLUME_MIN, VOLUME_MAX);
                MIRIZOAudioEngine.GetInstance().SetMusicVolume(Game1.VOLUME_MUSIC * 0.1f);
            }
            else
            {
                Game1.VOLUME_SFX = (int)MathHelper.Clamp(Game1.VOLUME_SFX + amount, VOLUME_MIN, VOLUME_MAX);
                MIRIZOAudioEngine.GetInstance().SetSFXVolume(Game1.VOLUME_SFX * 0.1f);
            }
            // The move sound plays even when the clamp left the value unchanged.
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_LOW");
        }
        protected override void moveLeft(PlayerIndex playerIndex)
        {
            changeVolume(-1);
        }
        protected override void moveRight(PlayerIndex playerIndex)
        {
            changeVolume(1);
        }
        protected override void moveUp(PlayerIndex playerIndex)
        {
            ItemSelected -= 1;
            // Up and down play different sounds, and each plays even when the cursor is already at
            // that end.
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_HI");
        }
        protected override void moveDown(PlayerIndex playerIndex)
        {
            ItemSelected += 1;
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_MED");
        }
        protected override void pressedBack(PlayerIndex playerIndex)
        {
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
