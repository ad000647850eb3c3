/*
 * Builds a space arena. The constructor sets blast-line and camera bounds and four spawn points,
 * and loadContent loads the arena's models and textures. populateLevel places a semi-solid skybox
 * volume, two side blocks and a ground block, then arms two spiked-ball hazards. While hazards are
 * on, each Update counts down a random wait of 16000 to 31999 ms; when it expires, one or two
 * cannons launch balls along +Z, which Update moves every call and pops once they pass z 12. Draw
 * renders the skybox, arena, cannons and both balls from the state Update writes, then lets the
 * base class draw.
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
	using System.Linq;
	
	// A large area on its own chunk of map
	public class Arena_PluckySpace : Arena
	{
		////////

		//flying balls
		private const float SPIKED_BALL_RADIUS = 8f;
		/// <summary>
		/// Distance added to a ball's Z on each Update call, not scaled by elapsed time. From a
		/// cannon at z -120 to the pop line at z 12 is 132 units, about 378 calls.
		/// </summary>
		private const float SPIKED_BALL_MOVE_SPEED = 0.35f;
		/// <summary>
		/// Cannon wait range in milliseconds. Random.Next excludes its upper bound, so each wait is
		/// 16000 to 31999 ms.
		/// </summary>
		private const int CANNON_FIRE_TIME_MIN = 16 * 1000;
		private const int CANNON_FIRE_TIME_MAX = 32 * 1000;

		///////////////////////////////////////////////////////////////////

		private Texture2D texture_arena;
		private Texture2D texture_skybox;
		
		private Model model_arena;
		private Model model_cannons;
		private Model model_skybox;
		private Model model_spikedBall;
		private CollisionSphere_Hazard spikedBall1; // left or right
		private CollisionSphere_Hazard spikedBall2; // only for cannon 3

		/// <summary>
		/// Centres and per-call velocities of the two balls. A parked ball sits at CANNON_POS_NULL
		/// with zero velocity, so it never reaches the pop line and stays far behind the arena
		/// until a volley moves it.
		/// </summary>
		private Vector3 ballCenter1;
		private Vector3 ballCenter2;
		private Vector3 ballVelocity1;
		private Vector3 ballVelocity2;
		private float ball1RotY; //floating rotation
		private float ball1RotZ; //flinging rotation
		private float ball2RotY;
		private float ball2RotZ;

		/// <summary>
		/// Skybox angle about Z in radians. It grows by 0.025 degrees each Update, so one full turn
		/// takes 14400 calls.
		/// </summary>
		private float skyboxRotation = 0;

		/// <summary>
		/// Milliseconds until the next volley. Update counts down only while this is above zero,
		/// and it reloads the value on every volley.
		/// </summary>
		private int cannonTimer = 0;

		/////////////////////////

		public Arena_PluckySpace()
			: base()
		{
			music = "Music_Space";
			
			// Bounds handed to the Arena base. The camera window, x -32 to 32, lies well inside
			// the blast lines at x -165 to 165.
			blastLine_MinX = -165;
			blastLine_MaxX = 165;
			blastLine_MinY = -50;
			blastLine_MaxY = 150;

			cameraBounds_MinX = -32;
			cameraBounds_MaxX = 32;
			cameraBounds_MinY = -40;
			cameraBounds_MaxY = 150;


			spawnLocations[0] = new Vector2(-55, 20);	// left
			spawnLocations[1] = new Vector2(55, 20);	// right
			spawnLocations[2] = new Vector2(0, 40);		// top
			spawnLocations[3] = new Vector2(0, 12);		// middle
		}

		protected override void loadContent()
		{
			texture_arena = Game1.Instance.ContentDynamic.Load<Texture2D>(@"Arenas/PluckySpace/spaceUVs");
			texture_skybox = Game1.Instance.ContentDynamic.Load<Texture2D>(@"Arenas/PluckySpace/skybox");

			model_arena = Game1.Instance.ContentDynamic.Load<Model>(@"Arenas/PluckySpace/pluckySpace_arena");
			model_cannons = Game1.Instance.ContentDynamic.Load<Model>(@"Arenas/PluckySpace/pluckySpace_cannons");
			model_skybox = Game1.Instance.ContentDynamic.Load<Model>(@"Arenas/PluckySpace/pluckySpace_skybox");

			model_spikedBall = Game1.Instance.ContentDynamic.Load<Model>(@"Arenas/PluckySpace/pluckySpace_spikedBall");
		}

		protected override void populateLevel()
		{
			// SkyBox: (center of the level but very far away from the camera)
			MIRIZOEntityFactory.GetInstance().MakeBV_SemiSolid(new Vector2(0, 20), 45);

			// Sides: (large flat sections)
			BlockingVolume_Solid side1 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(-60, -2.5f), new Vector2(30, 15));
			// Each side block turns off its blocker on the face toward the centre, where it meets
			// the ground block. The ground block turns off both of its side blockers.
			side1.DisableBlocker_Right();
			BlockingVolume_Solid side2 = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(60, -2.5f), new Vector2(30, 15));
			side2.DisableBlocker_Left();

			// Ground: (100% solid except the sides)
			BlockingVolume_Solid ground = MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Vector2(0, -5), new Vector2(90, 10));
			ground.DisableBlocker_Left();
			ground.DisableBlocker_Right();


			///////////////////////
			
			cannonTimer = Game1.RandomNumber.Next(CANNON_FIRE_TIME_MIN, CANNON_FIRE_TIME_MAX);
			// Both hazards exist for the whole match and are only moved, never removed. They start
			// at z 175, and the first Update with hazards on moves them to their parked centres.
			spikedBall1 = AddHazard(SPIKED_BALL_RADIUS, 20, 4.5f, Vector2.Zero, 3);
			spikedBall1.Teleport(new Vector3(0, 35, 175));
			spikedBall2 = AddHazard(SPIKED_BALL_RADIUS, 20, 4.5f, Vector2.Zero, 3);
			spikedBall2.Teleport(new Vector3(0, 35, 175));

			// Parked state: both balls wait at CANNON_POS_NULL, far down -Z, with no velocity
			// until a volley launches them.
			ballCenter1 = CANNON_POS_NULL;
			ballVelocity1 = Vector3.Zero;
			ball1RotY = 0;
			ball1RotZ = 0;

			ballCenter2 = CANNON_POS_NULL;
			ballVelocity2 = Vector3.Zero;
			ball2RotY = 0;
			ball2RotZ = 0;
		}

		///////////////////////////////////////////////////////////////////

		private Vector3 CANNON_POS_L { get { return new Vector3(-33.5f, 13.5f, -120); } }
		private Vector3 CANNON_POS_M { get { return new Vector3(0, 36, -120); } }
		private Vector3 CANNON_POS_R { get { return new Vector3(34, 13.5f, -120); } }
		/// <summary>
		/// Parking spot for an idle ball, at z -2000, far past the cannons at z -120. Each getter
		/// builds a fresh Vector3.
		/// </summary>
		private Vector3 CANNON_POS_NULL { get { return new Vector3(0, 36, -2000); } }

		///////////

		public override void Update(GameTime gameTime)
		{
			// The skybox turns on every call, even when hazards are off.
			skyboxRotation += MathHelper.ToRadians(0.025f);
			if (Game1.HAZARDS_ON)
			{
				// countdown
				if (cannonTimer > 0)
				{
					// ElapsedGameTime.Milliseconds is the millisecond part of the frame's
					// TimeSpan; subtracting it each call runs the timer down toward the volley.
					cannonTimer -= gameTime.ElapsedGameTime.Milliseconds;
					if (cannonTimer <= 0)
					{
						// fire up to 2 cannons (0 0, 0 1, 0 2, 1 2)
						MIRIZOAudioEngine.GetInstance().PlaySound("arena_space_fire");
						MIRIZOAudioEngine.GetInstance().PlaySound("arena_space_fire");
						Game1.Camera.Shake(2.5f, 0.9f);
						// The timer is reloaded first, so the next countdown starts at once.
						// Next(0, 4) then picks 0 to 3: cases 0 and 1 launch ball 1 from the left
						// or middle cannon, case 2 launches ball 2 from the right, and case 3
						// launches both from left and right.
						cannonTimer = Game1.RandomNumber.Next(CANNON_FIRE_TIME_MIN, CANNON_FIRE_TIME_MAX);
						switch (Game1.RandomNumber.Next(0, 4))
						{
							case 0:
								ballCenter1 = CANNON_POS_L;
								ballVelocity1 = new Vector3(0, 0, SPIKED_BALL_MOVE_SPEED);
								break;
							case 1:
								ballCenter1 = CANNON_POS_M;
								ballVelocity1 = new Vector3(0, 0, SPIKED_BALL_MOVE_SPEED);
								break;
							case 2:
								ballCenter2 = CANNON_POS_R;
								ballVelocity2 = new Vector3(0, 0, SPIKED_BALL_MOVE_SPEED);
								break;
							case 3:
								ballCenter1 = CANNON_POS_L;
								ballVelocity1 = new Vector3(0, 0, SPIKED_BALL_MOVE_SPEED);
								ballCenter2 = CANNON_POS_R;
								ballVelocity2 = new Vector3(0, 0, SPIKED_BALL_MOVE_SPEED);
								break;

						}

						// Five muzzle puffs per ball, placed 35 units along +Z from the ball's
						// centre. Each puff's direction comes from rotating +Y about Z by a random
						// whole-degree angle, so it lies in the XY plane.
						Vector3 particleVelocity = Vector3.Zero;
						for (int i = 0; i < 5; ++i)
						{
							particleVelocity = Vector3.Transform(new Vector3(0, 1, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360))));
							MIRIZOParticleEngine3D.GetInstance().MakeParticle(ballCenter1 + new Vector3(0, 0, 35), Game1.RandomNumber.Next(8, 24), particleVelocity * 0.65f, 300, 1, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 1.005f, 4, 1);
							MIRIZOParticleEngine3D.GetInstance().MakeParticle(ballCenter2 + new Vector3(0, 0, 35), Game1.RandomNumber.Next(8, 24), particleVelocity * 0.65f, 300, 1, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 1.005f, 4, 1);
						}
					}
				}

				// ball 1
				ball1RotY += MathHelper.ToRadians(0.5f);
				ball1RotZ += MathHelper.ToRadians(0.15f);

				// Once a ball's Z passes 12, it bursts into five particles, plays both pop sounds
				// and returns to the parking spot with zero velocity, which stops it until the
				// next launch.
				ballCenter1 += ballVelocity1;
				if (ballCenter1.Z > 12)
				{
					Vector3 particleVelocity = Vector3.Zero;
					for (int i = 0; i < 5; ++i)
					{
						particleVelocity = Vector3.Transform(new Vector3(0, 1, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360))));
						MIRIZOParticleEngine3D.GetInstance().MakeParticle(ballCenter1 + new Vector3(0, 0, 5), Game1.RandomNumber.Next(8, 24), particleVelocity * 0.65f, 300, 1, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 1.005f, 4, 1);
					}
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop");
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop2");
					ballCenter1 = CANNON_POS_NULL;
					ballVelocity1 = Vector3.Zero;
				}
				// The hazard is moved to the ball's centre on every call, so its collision sphere
				// follows the drawn ball, including to the parking spot.
				spikedBall1.Teleport(ballCenter1);

				// ball 2
				ball2RotY += MathHelper.ToRadians(0.5f);
				ball2RotZ += MathHelper.ToRadians(0.15f);

				// Same flight and pop rule as ball 1, applied to the second ball.
				ballCenter2 += ballVelocity2;
				if (ballCenter2.Z > 12)
				{
					Vector3 particleVelocity = Vector3.Zero;
					for (int i = 0; i < 5; ++i)
					{
						particleVelocity = Vector3.Transform(new Vector3(0, 1, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360))));
						MIRIZOParticleEngine3D.GetInstance().MakeParticle(ballCenter2 + new Vector3(0, 0, 5), Game1.RandomNumber.Next(8, 24), particleVelocity * 0.65f, 300, 1, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0, 1.005f, 4, 1);
					}
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop");
					MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop2");
					ballCenter2 = CANNON_POS_NULL;
					ballVelocity2 = Vector3.Zero;
				}
				spikedBall2.Teleport(ballCenter2);
			}

			// The base update runs after both hazards have been placed for this call.
			base.Update(gameTime);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			// The skybox is spun about Z by the angle Update accumulates. The cannons reuse the
			// arena texture.
			MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_skybox, Matrix.CreateRotationZ(skyboxRotation), texture_skybox);
			MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_arena, Matrix.Identity, texture_arena);
			MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_cannons, Matrix.Identity, texture_arena);

			// ball rotations
			MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_spikedBall,
				Matrix.CreateScale(SPIKED_BALL_RADIUS) * Matrix.CreateRotationY(ball1RotY) * Matrix.CreateRotationZ(ball1RotZ) * Matrix.CreateTranslation(ballCenter1)
				, texture_arena);
			// Same order as ball 1. With XNA's row-vector matrices the leftmost factor applies
			// first, so each ball is scaled by SPIKED_BALL_RADIUS (also its hazard radius), spun
			// about Y, tilted about Z and then moved to its centre.
			MIRIZO3DRenderHelper.DrawSRLModel_RimLight(model_spikedBall,
				Matrix.CreateScale(SPIKED_BALL_RADIUS) * Matrix.CreateRotationY(ball2RotY) * Matrix.CreateRotationZ(ball2RotZ) * Matrix.CreateTranslation(ballCenter2)
				, texture_arena);

			base.Draw(spriteBatch);
		}
	}
}
