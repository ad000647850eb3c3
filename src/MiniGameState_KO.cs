/*
 * Shows a full-screen KO image for two seconds, then switches the game to the match-over state.
 * Reset arms the countdown, mainUpdate runs it down by each frame's elapsed milliseconds, and the
 * parent state is frozen while this state is active.
 */
namespace Avatar_Rumble_2
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Net;
	using Microsoft.Xna.Framework.Media;
	using System.IO.IsolatedStorage;
	
	public class MiniGameState_KO : MiniGameState
	{
		// Singleton:
		private static MiniGameState_KO instance;
		public static MiniGameState_KO GetInstance()
		{
			if (instance == null)
				instance = new MiniGameState_KO();
			return instance;
		}

		////////////////////////////////////////////////////////////

		private const int KO_DURATION = 2000;

		////////////////////////////////////////////////////////////

		private Texture2D texture_matchOver;

		private int koTimer = 0;

		////////////////////////////////////////////////////////////

		private MiniGameState_KO() : base()
		{
			freezeParentWhileActive = true;
		}

		protected override void loadContent()
		{
			texture_matchOver = Game1.Instance.Content.Load<Texture2D>(@"Menus/GetReady/miniState_ko");
		}

		////////////////////////////////////////////////////////////
		
		public override void Reset(GameState parent)
		{
			// Must run before each use: the timer stays at zero after it expires, and no further
			// state change happens until it is re-armed.
			koTimer = KO_DURATION;
			base.Reset(parent);
		}

		protected override void mainUpdate(GameTime gameTime)
		{
			if (koTimer > 0)
			{
				koTimer -= gameTime.ElapsedGameTime.Milliseconds;
				if (koTimer <= 0)
				{
					// Clamped to zero so the outer check fails on later calls and the state change
					// fires only once.
					koTimer = 0;
					Game1.Instance.ChangeGameState(GameState_MatchOver.GetInstance());
				}
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin();
			spriteBatch.Draw(texture_matchOver, Vector2.Zero, Color.White);	
			spriteBatch.End();
		}
	}
}
