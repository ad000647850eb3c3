/*
 * Builds a sword-carrying avatar fighter on top of Player_Avatar. Initialize fixes its movement
 * tuning, and loadContent and loadAnimationContent load the sword assets and one keyframe
 * animation per AnimationType slot. populateCollisionSpheres attaches player spheres to named
 * bones. Draw places the sword model on the PropLeft bone using bonesWorldSpace, a list that
 * loadAnimationContent creates. Each attack override first calls its base version and then adds
 * hit spheres, mostly through addSwordAttack, whose three spheres sit on the same PropLeft bone
 * the sword is drawn on.
 */
namespace Avatar_Rumble_2{

	public class Player_Avatar_Sword : Player_Avatar
	{
		/// <summary>
		/// Stays null until loadContent runs, and Draw skips the sword entirely while it is null.
		/// </summary>
		Microsoft.Xna.Framework.Graphics.Model swordModel;
		/// <summary>
		/// If this is still null when Draw runs, Draw replaces it with Game1.EmptyTexture and keeps
		/// that value in the field.
		/// </summary>
		Microsoft.Xna.Framework.Graphics.Texture2D swordTexture;

		//==============================================================
		// Constructor
		//==============================================================

		public Player_Avatar_Sword() : base ()
		{
			//Default avatar animation. (No animation is used)
			AvatarAnimation = new Microsoft.Xna.Framework.GamerServices.AvatarAnimation(Microsoft.Xna.Framework.GamerServices.AvatarAnimationPreset.Stand0);
		}

		//==============================================================
		// Initialize
		//==============================================================

		/// <summary>
		/// Initialize physical variables - add in any collision spheres
		/// </summary>
		public override void Initialize()
		{
			//Set base physics
			HEIGHT = 15f;
			// All tuning values here are assigned before base.Initialize is called, so they are
			// already in place while the base runs its own setup.
			WIDTH = 4f;
			WEIGHT = 0.65f;

			WALK_SPEED = 0.2f;
			RUN_SPEED = 1.0f;
			AIR_SPEED = 1.15f;
			MAX_FALL_SPEED = 1.75f;
			DEACCEL_SPEED_GROUND = 0.85f;
			ACCEL_SPEED_AIR = 0.275f;
			DEACCEL_SPEED_AIR = 0.95f;
			// attack_UAir also reads JUMP_POWER: it raises vertical velocity to at least half of
			// it, which is 0.975 with this value.
			JUMP_POWER = 1.95f;
			
			base.Initialize();
		}

		/// <summary>
		/// Initialize model data
		/// </summary>
		protected override void loadContent()
		{
			// The sword assets come from Game1.Instance.Content, while every animation below comes
			// from ContentDynamic. Both sword loads finish before base.loadContent runs.
			swordModel = Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Model>("Players/Avatar_Sword/prop_sword");
			swordTexture = Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Players/Avatar_Sword/swordUVs");
			
			base.loadContent();
		}

		//==============================================================
		//Collision
		//==============================================================
		protected override void populateCollisionSpheres()
		{
			//Player spheres
			sphereCollection_Player.Add(new CollisionSphere_Player(2f, new Microsoft.Xna.Framework.Vector3(0f, 12f ,0f)*0.01f, "Head", this));

			// Each sphere takes a radius, an offset multiplied by 0.01 (so 6 becomes 0.06), a bone
			// name and this player as owner.
			sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Microsoft.Xna.Framework.Vector3(0f, 6f ,0f)*0.01f, "BackUpper", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Microsoft.Xna.Framework.Vector3(0f, -6f ,0f)*0.01f, "BackLower", this));

			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(6f, 0f ,0f)*0.01f, "ShoulderLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(-6f, 0f ,0f)*0.01f, "ShoulderRight", this));
			// A second pair of spheres named for the shoulders sits further out, at ±0.2 on X,
			// with a smaller radius of 0.75.
			sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Microsoft.Xna.Framework.Vector3(20f, 0f ,0f)*0.01f, "ShoulderLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Microsoft.Xna.Framework.Vector3(-20f, 0f ,0f)*0.01f, "ShoulderRight", this));

			// Each elbow gets two spheres, one at ±0.1 and one at ±0.2 on X; the ±0.2 offsets
			// match the outer shoulder pair above, but each is attached to a different bone name.
			sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Microsoft.Xna.Framework.Vector3(10f, 0f ,0f)*0.01f, "ElbowLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Microsoft.Xna.Framework.Vector3(-10f, 0f ,0f)*0.01f, "ElbowRight", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Microsoft.Xna.Framework.Vector3(20f, 0f ,0f)*0.01f, "ElbowLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Microsoft.Xna.Framework.Vector3(-20f, 0f ,0f)*0.01f, "ElbowRight", this));

			// Both hip spheres share the offset (0,-0.12,0) and radius 1; only the bone name
			// differs between them.
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, -12f ,0f)*0.01f, "HipLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, -12f ,0f)*0.01f, "HipRight", this));

			// Each knee has one sphere at the bone and one 0.16 lower, and both are set back 0.05
			// on Z.
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, 0f ,-5f)*0.01f, "KneeLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, -16f ,-5f)*0.01f, "KneeLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, 0f ,-5f)*0.01f, "KneeRight", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, -16f ,-5f)*0.01f, "KneeRight", this));

			// The ankle spheres sit at the bone origin with no offset.
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, 0f ,0f)*0.01f, "AnkleLeft", this));
			sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Microsoft.Xna.Framework.Vector3(0f, 0f ,0f)*0.01f, "AnkleRight", this));

			// The spheres above go into sphereCollection_Player before
			// base.populateCollisionSpheres runs.
			base.populateCollisionSpheres();
		}

		//==============================================================
		// Animation
		//==============================================================
		protected override void loadAnimationContent()
		{
			//Create an empty animation array, size based on the amount of animation types that exist.
			customAnimations = new Microsoft.Xna.Framework.GamerServices.IAvatarAnimation[(int)AnimationType.Defeat + 1];

			//Create a rest position for each bone.
			//The bones count is assumed to be the same, regardless of gender/size
			bonesWorldSpace = new System.Collections.Generic.List<Microsoft.Xna.Framework.Matrix>(Microsoft.Xna.Framework.GamerServices.AvatarRenderer.BoneCount);
			// The array above has (int)AnimationType.Defeat + 1 slots, so Defeat is the highest
			// index it can hold. This loop fills the bone list with BoneCount identity matrices,
			// so Draw's lookup of AvatarBone.PropLeft finds an entry even before any animation has
			// written to the list.
			for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.AvatarRenderer.BoneCount ; i++)
				bonesWorldSpace.Add(Microsoft.Xna.Framework.Matrix.Identity);

			// Reused for every load below. Each loaded value is copied field by field into a new
			// player before the next load overwrites the variable.
			CustomAvatarAnimation.CustomAvatarAnimationData newAnimationData;

			//=================================================
			// Idle
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Idle");
			// Each block loads keyframe data by asset name and wraps its name, length, keyframes
			// and expression keyframes in a player stored at the matching AnimationType slot. Some
			// asset and slot names differ, for example HurtOne goes to Hurt1 and DashA goes to
			// Attack_Dash. Any slot up to Defeat that is not assigned here stays null.
			customAnimations[(int)AnimationType.Idle] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			// Walk
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Walk");
			customAnimations[(int)AnimationType.Walk] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			//=================================================
			// Run

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Run");
			customAnimations[(int)AnimationType.Run] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================
			// Jump

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Jump");
			customAnimations[(int)AnimationType.Jump] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/MidAir");
			customAnimations[(int)AnimationType.MidAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/PreFall");
			customAnimations[(int)AnimationType.PreFall] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Fall");
			customAnimations[(int)AnimationType.Fall] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/FallHelpless");
			customAnimations[(int)AnimationType.FallHelpless] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================
			// Land

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Land");
			customAnimations[(int)AnimationType.Land] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			//=================================================
			// Get Hurt

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/HurtOne");
			customAnimations[(int)AnimationType.Hurt1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/HurtTwo");
			customAnimations[(int)AnimationType.Hurt2] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			//=================================================
			// Launch

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Flying");
			customAnimations[(int)AnimationType.Flying] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Tumble");
			customAnimations[(int)AnimationType.Tumble] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================
			// Attack

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/JabOne");
			// Jab, Jab2 and Jab3 get separate slots. attack_genericJab reads the playback position
			// of whichever of these is current to decide whether to chain to the next jab.
			customAnimations[(int)AnimationType.Attack_Jab] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/JabTwo");
			customAnimations[(int)AnimationType.Attack_Jab2] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/JabThree");
			customAnimations[(int)AnimationType.Attack_Jab3] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/DashA");
			customAnimations[(int)AnimationType.Attack_Dash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/FTilt");
			customAnimations[(int)AnimationType.Attack_FTilt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/FSmash");
			customAnimations[(int)AnimationType.Attack_FSmash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/UTilt");
			customAnimations[(int)AnimationType.Attack_UTilt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/USmash");
			customAnimations[(int)AnimationType.Attack_USmash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/DTilt");
			customAnimations[(int)AnimationType.Attack_DTilt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/DSmash");
			customAnimations[(int)AnimationType.Attack_DSmash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================
			// Aerial

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/NAir");
			customAnimations[(int)AnimationType.Attack_NAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/FAir");
			customAnimations[(int)AnimationType.Attack_FAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/UAir");
			customAnimations[(int)AnimationType.Attack_UAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/DAir");
			customAnimations[(int)AnimationType.Attack_DAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/BAir");
			customAnimations[(int)AnimationType.Attack_BAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			//=================================================
			//Dodge
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/GroundDodge");
			customAnimations[(int)AnimationType.GroundDodge] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/AirDodge");
			customAnimations[(int)AnimationType.AirDodge] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			//=================================================
			// Misc

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Bored");
			customAnimations[(int)AnimationType.Bored] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );

			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Taunt");
			customAnimations[(int)AnimationType.Taunt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Victory");
			customAnimations[(int)AnimationType.Victory] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			newAnimationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Sword/Defeat");
			// Defeat fills the last slot of the array. The method then sets the current animation
			// to Idle, which is one of the slots loaded above.
			customAnimations[(int)AnimationType.Defeat] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer
				( newAnimationData.Name, newAnimationData.Length, newAnimationData.Keyframes, newAnimationData.ExpressionKeyframes );
			
			//=================================================

			currentAnimation = Player.AnimationType.Idle;

		}

		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			// Adds nothing to the base update.
			base.Update(gameTime);
		}
		
		//==============================================================
		// Draw
		//==============================================================
		public override void Draw()
		{
			// The sword is drawn only when its model is loaded and the bone list exists; otherwise
			// only base.Draw runs.
			if (swordModel != null && bonesWorldSpace != null)
			{
				// The substitute is stored in the field, so after the first draw this check no
				// longer finds null.
				if (swordTexture == null) swordTexture = Game1.EmptyTexture;

				// In XNA's row-vector order the matrices apply a shift of -1.05 on Z, then a 90
				// degree turn about X, then a 0.1 scale, then the PropLeft bone's world matrix.
				// Traced through, the model origin goes to (0,0,-1.05), then to (0,1.05,0), then
				// to (0,0.105,0) in the bone's frame.
				MIRIZO3DRenderHelper.DrawSRLModel_RimLight(
						swordModel,
						Microsoft.Xna.Framework.Matrix.CreateTranslation(new Microsoft.Xna.Framework.Vector3(0f,0f,-1.05f))*Microsoft.Xna.Framework.Matrix.CreateRotationX(Microsoft.Xna.Framework.MathHelper.ToRadians(90))*Microsoft.Xna.Framework.Matrix.CreateScale(0.1f)*bonesWorldSpace[(int)Microsoft.Xna.Framework.GamerServices.AvatarBone.PropLeft],
						swordTexture
					);

			}
			
			// The base drawing runs after the sword, whether or not the sword was drawn.
			base.Draw();

		}
		
		//==============================================================

		private void addSwordAttack(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Microsoft.Xna.Framework.Vector2 launchVector, int hitLagInFrames, string attackID)
		{
			// Lays three spheres on PropLeft at Y 0.1 and Z 0.25, 0.5 and 0.75. All three share
			// the start frame, lifespan, launch vector and attack ID, while damage, knockback and
			// hit lag grow toward the outermost sphere. With JabOne's arguments (damage 2,
			// knockback 1.1, hit lag 1), the spheres give damage 1, 2 and 3, knockback 0.935,
			// 1.045 and 1.1, and hit lag 1, 2 and 4.
			AddAttack(3.25f, new Microsoft.Xna.Framework.Vector3(0f,10f,25f)*0.01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage-1, knockback*0.85f, launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
			AddAttack(3.25f, new Microsoft.Xna.Framework.Vector3(0f,10f,50f)*0.01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback*0.95f, launchVector, hitLagInFrames+1, attackID, AttackSphereType.Normal);
			// The outermost sphere is also slightly larger, with radius 3.5 against 3.25 for the
			// other two.
			AddAttack(3.5f, new Microsoft.Xna.Framework.Vector3(0f,10f,75f)*0.01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage+1, knockback, launchVector, hitLagInFrames+3, attackID, AttackSphereType.Normal);

		}
		
		//==============================================================
		//Ground

		protected override void attack_genericJab()
		{
			// A press during Jab or Jab2 can only chain inside the window below. A press during
			// any other animation, including Jab3, starts over at JabOne.
			if (currentAnimation == AnimationType.Attack_Jab || currentAnimation == AnimationType.Attack_Jab2)
			{
				// The window is strictly between 200 ms and about 566.67 ms of the current jab's
				// playback. A press at 300 ms into Jab calls attack_JabTwo, while a press at 100
				// ms or 600 ms does nothing at all.
				if (customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds > 200
					&& customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds < 566.6666666666667
					)
				{
					// Only Jab leads to JabTwo; Jab2 is the only other animation that reaches this
					// branch, so the else case calls attack_JabThree.
					if (currentAnimation == AnimationType.Attack_Jab)
						attack_JabTwo();
					else
						attack_JabThree();
				}
			}
			else
				attack_JabOne();
		}

		/// <summary>
		/// Adds a wide body sphere on Root (radius 4.5, start frame 2, lifespan 4, damage 1)
		/// alongside the sword spheres, all under the ID JabOne.
		/// </summary>
		protected override void attack_JabOne()
		{
			//Jab 1
			base.attack_JabOne();
			
			//Base
			AddAttack(4.5f, new Microsoft.Xna.Framework.Vector3(0f,2f,0f)*0.01f, "Root", 2, 4, 1, 0.5f, new Microsoft.Xna.Framework.Vector2(1f,1f), 3, "JabOne", AttackSphereType.Normal);
			
			//Sword
			addSwordAttack(2, 4, 2, 1.1f, new Microsoft.Xna.Framework.Vector2(1f,1f), 1, "JabOne");

		}
		
		/// <summary>
		/// The body sphere here uses launch vector (1,2.5), steeper than the sword's (1,0.5). The
		/// sword spheres start at frame 1, one frame earlier than in JabOne.
		/// </summary>
		protected override void attack_JabTwo()
		{
			//Jab 2
			base.attack_JabTwo();
			
			//Base
			AddAttack(4.5f, new Microsoft.Xna.Framework.Vector3(0f,2f,0f)*0.01f, "Root", 2, 4, 2, 0.5f, new Microsoft.Xna.Framework.Vector2(1f,2.5f), 3, "JabTwo", AttackSphereType.Normal);
			
			//Sword
			addSwordAttack(1, 4, 1, 0.7f, new Microsoft.Xna.Framework.Vector2(1f,0.5f), 1, "JabTwo");

		}
		
		/// <summary>
		/// JabThree adds no body sphere. With base damage 1, its sword spheres deal 0, 1 and 2
		/// damage.
		/// </summary>
		protected override void attack_JabThree()
		{
			//Jab 3
			base.attack_JabThree();
			
			//Sword
			addSwordAttack(2, 4, 1, 0.7f, new Microsoft.Xna.Framework.Vector2(1f,1f), 1, "JabThree");

		}

		protected override void attack_Dash()
		{
			base.attack_Dash();

			// The scaling happens after base.attack_Dash, so it multiplies whatever horizontal
			// speed the base left and keeps its sign. For example, 1.0 becomes 1.5 and -1.0
			// becomes -1.5.
			velocity.X *= 1.5f;

			// With base damage 11 the sword spheres deal 10, 11 and 12, starting at frame 3.
			addSwordAttack(3, 4, 11, 1.5f, new Microsoft.Xna.Framework.Vector2(1f,0.7f), 1, "DashA");

		}

		protected override void attack_FTilt()
		{
			base.attack_FTilt();
			
			// Base damage 10 and knockback 1.6 give damage 9, 10 and 11 and knockback 1.36, 1.52
			// and 1.6 along the sword.
			addSwordAttack(2, 4, 10, 1.6f, new Microsoft.Xna.Framework.Vector2(1f,1f), 1, "FTilt");

		}

		protected override void attack_DTilt()
		{
			base.attack_DTilt();

			// The launch vector (0.5,2.25) is weighted heavily toward Y, the most of any sword
			// call here.
			addSwordAttack(1, 4, 10, 1.8f, new Microsoft.Xna.Framework.Vector2(0.5f,2.25f), 1, "DTilt");

		}

		protected override void attack_UTilt()
		{
			base.attack_UTilt();
			
			// This is one of two sword calls with a 3-frame lifespan; its launch vector (0.1,1) is
			// nearly pure Y.
			addSwordAttack(1, 3, 9, 1.4f, new Microsoft.Xna.Framework.Vector2(0.1f,1f), 1, "UTilt");

		}

		protected override void attack_FSmash()
		{	
			base.attack_FSmash();
			
			// Queues a delayed action at frame 13 with no string and a horizontal vector of 1.5,
			// signed by facingRight. Frame 13 is the same frame at which both hit sets below
			// start.
			if (facingRight)
				AddDelayedAction(13, null, new Microsoft.Xna.Framework.Vector2(1.5f,0f));
			else
				AddDelayedAction(13, null, new Microsoft.Xna.Framework.Vector2(-1.5f,0f));

			// The body sphere lasts 4 frames. The sword spheres last 7 and deal 14, 15 and 16
			// damage with knockback up to 2.75.
			AddAttack(4.5f, new Microsoft.Xna.Framework.Vector3(0f,2f,0f)*0.01f, "Root", 13, 4, 12, 1.9f, new Microsoft.Xna.Framework.Vector2(1f,0.4f), 3, "FSmash", AttackSphereType.Normal);
			addSwordAttack(13, 7, 15, 2.75f, new Microsoft.Xna.Framework.Vector2(1f,0.4f), 3, "FSmash");

		}

		protected override void attack_DSmash()
		{
			base.attack_DSmash();

			// Two separate sword sets with different IDs. The first starts at frame 5 with launch
			// (-1,1). The second starts at frame 17 with launch (1,0.8), damage 16 to 18 and
			// knockback up to 3, the highest in this class.
			addSwordAttack(5, 5, 13, 1.9f, new Microsoft.Xna.Framework.Vector2(-1f,1f), 2, "DSmash1");
			addSwordAttack(17, 5, 17, 3f, new Microsoft.Xna.Framework.Vector2(1f,0.8f), 4, "DSmash2");
		}

		protected override void attack_USmash()
		{
			base.attack_USmash();
			
			// Body and sword spheres both start at frame 9, last 6 frames and share launch vector
			// (0.4,1).
			AddAttack(4.5f, new Microsoft.Xna.Framework.Vector3(0f,2f,0f)*0.01f, "Root", 9, 6, 12, 1.8f, new Microsoft.Xna.Framework.Vector2(0.4f,1f), 3, "USmash", AttackSphereType.Normal);
			addSwordAttack(9, 6, 15, 2.5f, new Microsoft.Xna.Framework.Vector2(0.4f,1f), 3, "USmash");

		}
		
		//==============================================================
		//Air
		protected override void attack_NAir()
		{
			base.attack_NAir();
			
			// Hit lag 0 gives the three sword spheres hit lag 0, 1 and 3, and their 7-frame
			// lifespan is the joint longest here.
			addSwordAttack(2, 7, 8, 1.25f, new Microsoft.Xna.Framework.Vector2(1f,0.3f), 0, "NAir");

		}

		protected override void attack_FAir()
		{
			base.attack_FAir();

			// Starts at frame 1 and lasts 3 frames, with damage 10, 11 and 12.
			addSwordAttack(1, 3, 11, 1.7f, new Microsoft.Xna.Framework.Vector2(0.8f,1f), 1, "FAir");

		}

		protected override void attack_DAir()
		{
			base.attack_DAir();

			// The launch vector (0.2,-1) has a negative Y, unlike every other attack in this
			// class. The hit does not start until frame 9.
			addSwordAttack(9, 4, 14, 2.0f, new Microsoft.Xna.Framework.Vector2(0.2f,-1f), 1, "DAir");

		}

		protected override void attack_BAir()
		{
			base.attack_BAir();
			
			// The launch vector has a negative X of -1, with damage 10, 11 and 12 starting at
			// frame 3.
			addSwordAttack(3, 4, 11, 1.95f, new Microsoft.Xna.Framework.Vector2(-1f,0.75f), 1, "BAir");

		}

		protected override void attack_UAir()
		{
			base.attack_UAir();
			
			// After the sword spheres are added, vertical velocity is raised to at least
			// JUMP_POWER/2 (0.975). A fall at -1 becomes 0.975, while an upward speed of 1.2 is
			// left as it is.
			addSwordAttack(9, 5, 13, 1.9f, new Microsoft.Xna.Framework.Vector2(-0.4f,1f), 1, "UAir");

			//Extra jump height.
			if (velocity.Y < JUMP_POWER/2) velocity.Y = JUMP_POWER/2;
		}

		//==============================================================
		//Misc

		protected override void taunt()
		{
			base.taunt();
			// Queues a delayed action 22 frames in with the string swoosh_low and no vector, the
			// opposite pairing from the call in attack_FSmash.
			AddDelayedAction(22, "swoosh_low", null);
		}

		//==============================================================
	}

}
