/*
 * A single shared overlay state that shows a full-screen get-ready picture for 1.5 seconds and
 * then closes itself. Reset starts a 1500 ms countdown and then hands the parent to the base
 * reset. Each mainUpdate subtracts the frame's elapsed milliseconds. At about 16 ms per frame, the
 * countdown reaches zero on the 94th update. That update clamps the timer and calls close once.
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

	public class MiniGameState_GetReady : MiniGameState
	{
		// Singleton:
		private static MiniGameState_GetReady instance;
		/// <summary>
		/// The instance is made on the first call, and every later use reuses it. Its timer and
		/// texture therefore carry over between showings.
		/// </summary>
		public static MiniGameState_GetReady GetInstance()
		{
			if (instance == null)
				instance = new MiniGameState_GetReady();
			return instance;
		}

		////////////////////////////////////////////////////////////

		private const int GET_READY_DURATION = 1500;

		////////////////////////////////////////////////////////////

		private Texture2D texture_getReady;

		private int getReadyTimer = 0;

		////////////////////////////////////////////////////////////

		private MiniGameState_GetReady() : base()
		{
			freezeParentWhileActive = true;
		}

		protected override void loadContent()
		{
			texture_getReady = Game1.Instance.Content.Load<Texture2D>(@"Menus/GetReady/miniState_getReady");
		}

		////////////////////////////////////////////////////////////

		public override void Reset(GameState parent)
		{
			getReadyTimer = GET_READY_DURATION;
			base.Reset(parent);
		}

		protected override void mainUpdate(GameTime gameTime)
		{
			if (getReadyTimer > 0)
			{
				getReadyTimer -= gameTime.ElapsedGameTime.Milliseconds;
				if (getReadyTimer <= 0)
				{
					getReadyTimer = 0;
					close();
				}
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin();
			spriteBatch.Draw(texture_getReady, Vector2.Zero, Color.White);
			spriteBatch.End();
		}
	}
}
