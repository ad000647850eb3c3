using Microsoft.Xna.Framework;

namespace Avatar_Rumble_2
{
	public class BlockingVolume_SemiSolid_Cloud : BlockingVolume_SemiSolid
	{
		
		//===============================================================
		//     Constants
		
		//I'll keep the cloud around for a bit to keep gameplay going...
		const int CLOUD_DISAPPEARS_AFTER = 3500; //... 3.50 seconds.
		const int CLOUD_STAY_DEAD_TIME = 6000; //... 6.0 seconds.

		//===============================================================
		//     Set variables
		
		int disappearTimer = 0;

		bool alertedThisFrame = false;
		
		//===============================================================
		//     Get Variables
		
		public bool IsSolid
		{
			//If the timer is not negative, the cloud is around, and should count as solid.
			get { if (disappearTimer >= 0) return true; return false; }
		}
		
		//===============================================================
		//     Constructor
		
		public BlockingVolume_SemiSolid_Cloud() : base() { }
		//===============================================================
		
		/// <summary>
		/// Update the cloud - advance its timer (or start up again)
		/// </summary>
		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			// A negative timer is the dead countdown, and it rises by the elapsed milliseconds
			// until it is clamped at 0.
			if (disappearTimer < 0)
			{
				disappearTimer += gameTime.ElapsedGameTime.Milliseconds;
				if (disappearTimer >= 0) disappearTimer = 0;
			}
			else if (!alertedThisFrame) //If no alert has pinged this frame, tick the timer back down.
			{
				// The decay is 8 per update, not time-based, and it is skipped in any update that
				// follows an alert.
				disappearTimer -= 8; //Time to start over (roughly).
				if (disappearTimer <= 0) disappearTimer = 0;
			}
			
			// The flag is cleared after use, so each alert suppresses the decay for only one
			// update.
			alertedThisFrame = false;
			
			base.Update(gameTime);
		}

		//===============================================================

		public void AlertCloud_PlayerIsStandingOnYou()
		{
			alertedThisFrame = true;
			// Alerts are ignored while the cloud is dead.
			if (disappearTimer >= 0 && disappearTimer < CLOUD_DISAPPEARS_AFTER)
			{
				// At 16 per alert it takes 219 alerts (3500 / 16 ≈ 218.75) to pop a fresh cloud.
				disappearTimer += 16; //Double the Time Reclaimed...
				if (disappearTimer >= CLOUD_DISAPPEARS_AFTER) //... when a player is standing.
				{
					disappearTimer = -CLOUD_STAY_DEAD_TIME;
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop");
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop2");
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop2");
					
					Vector3 particlePath = new Vector3(0f,0f,0f);
					// i runs from -3 to 3, so this makes 7 particles; i itself is not used.
					for (int i = -3; i < 4; i++)
					{
						// Rotating the up vector around Z by 0 to 359 degrees gives a random unit
						// direction in the XY plane.
						particlePath = Vector3.Transform(new Vector3(0f,1f,0f),Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0,360))));

						MIRIZOParticleEngine3D.GetInstance().MakeParticle(new Vector3(Game1.RandomNumber.Next((int)this.MinX, (int)this.MaxX),Center.Y, 0f),
							Game1.RandomNumber.Next(9,15),
							new Vector3(particlePath.X,particlePath.Y,0f)*0.25f, Game1.RandomNumber.Next(50,200), 1f, 0f, 0f, 0f, 1f, 3, 2);
					}
				}
			}
		}

	}
}
