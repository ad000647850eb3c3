using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// Splash screen. The three logo pieces start sliding in after 0.5 s. The last piece tilts
    /// after 1.25 s, and at 2.25 s the loading screen takes over.
    /// </summary>
    class GameState_Splash : GameState
    {
        //
        // Singleton Implemenation
        //

        private static GameState_Splash instance;

        //
        // Instance Variables
        //
        private Texture2D logo_ho;
        private Texture2D logo_hum;
        private Texture2D logo_games;

        private int splashTimer = 0;

        private Vector2 pos_ho = new Vector2(232, -407);
        private Vector2 pos_hum = new Vector2(1280, 159);
        private Vector2 pos_games = new Vector2(419, 720);
        private float rot_games = 0.0f;

        private GameState_Splash() : base()
        {
            // Intentionally left blank..
        }

        public static GameState_Splash GetInstance()
        {
            if (instance == null)
                instance = new GameState_Splash();
            return instance;
        }

        protected override void loadContent()
        {
            logo_ho = Game1.Instance.Content.Load<Texture2D>("Menus/Splash/logo_HO");
            logo_hum = Game1.Instance.Content.Load<Texture2D>("Menus/Splash/logo_HUM");
            logo_games = Game1.Instance.Content.Load<Texture2D>("Menus/Splash/logo_GAMES");
        }

        protected override void mainUpdate(GameTime gameTime)
        {
            // Milliseconds is only the millisecond part of the elapsed TimeSpan, from 0 to 999. A
            // frame longer than one second loses its whole seconds.
            splashTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (splashTimer > 500)
            {
                if (pos_ho.Y < 159)
                {
                    // The steps are per frame, not per millisecond, so the slide speed follows the
                    // frame rate. From -407 to 159 is 566 pixels, which takes 19 frames at 30
                    // each, the last step clamped.
                    pos_ho.Y += 30;
                    if (pos_ho.Y >= 159)
                        pos_ho.Y = 159;
                }

                if (pos_hum.X > 419)
                {
                    // From 1280 to 419 is 861 pixels, which takes 18 frames at 48 each.
                    pos_hum.X -= 48;
                    if (pos_hum.X <= 419)
                        pos_hum.X = 419;
                }

                if (pos_games.Y > 455)
                {
                    // From 720 to 455 is 265 pixels, which takes 19 frames at 14 each.
                    pos_games.Y -= 14;
                    if (pos_games.Y <= 455)
                        pos_games.Y = 455;
                }
            }

            if (splashTimer > 1250)
            {
                // The tilt starts only once the piece has landed. It grows 0.75 degrees per frame
                // up to 7.5 degrees, so 10 frames.
                if (pos_games.Y <= 455)
                {
                    rot_games += 0.75f;
                    if (rot_games > 7.5f)
                        rot_games = 7.5f;
                }
            }

            if (splashTimer >= 2250)
            {
                Game1.Instance.ChangeGameState(GameState_Loading.GetInstance());
            }
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            Game1.Instance.GraphicsDevice.Clear(Color.White);
            spriteBatch.Begin();

            spriteBatch.Draw(logo_ho, pos_ho, Color.White);
            spriteBatch.Draw(logo_hum, pos_hum, Color.White);
            // The origin is Vector2.Zero, so the piece turns about its top-left corner.
            spriteBatch.Draw(logo_games, pos_games, null, Color.White, MathHelper.ToRadians(rot_games), Vector2.Zero, Vector2.One, SpriteEffects.None, 0.0f);            

            spriteBatch.End();
        }
    }
}
