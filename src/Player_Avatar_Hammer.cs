/*
 * Defines a hammer-wielding fighter on top of the shared player avatar. It fills in movement and
 * jump constants, loads the hammer model, body collision spheres and a full table of custom
 * animations, and draws the hammer attached to the avatar's PropLeft bone. Every attack override
 * first calls the base version, then places hit spheres along the hammer through two helpers bound
 * to the PropLeft bone, so the hitboxes follow wherever the animation moves the hammer. Some
 * attacks also queue delayed actions or set velocity. The jab entry point chains three jabs
 * according to how far the current clip has played.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using CustomAvatarAnimation;

namespace Avatar_Rumble_2
{
    public class Player_Avatar_Hammer : Player_Avatar
    {
        /// <summary>
        /// Hammer mesh and texture are loaded in loadContent and drawn in Draw. Draw skips the
        /// hammer while the model is null, and it replaces a null texture with Game1.EmptyTexture,
        /// keeping that replacement in the field.
        /// </summary>
        private Model hammerModel;
        private Texture2D hammerTexture;

        #region Initialization Methods

        public Player_Avatar_Hammer() : base()
        {
            // Starts the avatar on the built-in Stand0 preset; the custom animation table is
            // filled later in loadAnimationContent.
            AvatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
        }

        public override void Initialize()
        {
            #region Physical Attributes

            // All size and movement constants are assigned before base.Initialize runs, so
            // anything that reads them during base setup already sees the hammer values.
            HEIGHT = 15.0f;
            WIDTH = 4.0f;

            #endregion

            #region Speed Attributes

            WEIGHT = 0.75f;

            WALK_SPEED = 0.175f;
            RUN_SPEED = 0.75f;
            AIR_SPEED = 0.7f;

            MAX_FALL_SPEED = 1.65f;

            DEACCEL_SPEED_GROUND = 0.85f;

            ACCEL_SPEED_AIR = 0.22f;
            DEACCEL_SPEED_AIR = 0.95f;

            #endregion

            #region Action Attributes

            JUMP_POWER = 1.85f;

            #endregion

            base.Initialize();
        }

        /// <summary>
        /// The hammer assets come from the regular content manager, while the animation data in
        /// loadAnimationContent comes from ContentDynamic. Both hammer loads happen before
        /// base.loadContent.
        /// </summary>
        protected override void loadContent()
        {
            //load up model such as the hammer

            hammerModel = Game1.Instance.Content.Load<Model>("Players/Avatar_Hammer/prop_hammer");
            hammerTexture = Game1.Instance.Content.Load<Texture2D>("Players/Avatar_Hammer/hammerUVs");

            base.loadContent();
        }

        /// <summary>
        /// Loads collision spheres. This method will only load collision spheres 
        /// for the player and not the attacks.
        /// </summary>
        protected override void populateCollisionSpheres()
        {
            //Body
            sphereCollection_Player.Add(new CollisionSphere_Player(2.0f, new Vector3(0, 12, 0) * .01f, "Head", this));
            // Offsets are written in hundredths and scaled by .01f, so (0, 6, 0) becomes (0, 0.06,
            // 0) from the named bone. Radii such as 1.75 are passed unscaled.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(0, 6, 0) * .01f, "BackUpper", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(0, -6, 0) * .01f, "BackLower", this));

            //arms to left and right
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(6, 0, 0) * .01f, "ShoulderLeft", this)); //upper
            // Shoulder and elbow bones each get two spheres, one at ±6 or ±10 on X and one at ±20,
            // so each arm is covered by four spheres. The X sign flips between the Left and Right
            // bones.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(-6, 0, 0) * .01f, "ShoulderRight", this)); //upper
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(20, 0, 0) * .01f, "ShoulderLeft", this)); //lower
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-20, 0, 0) * .01f, "ShoulderRight", this)); //lower

            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(10, 0, 0) * .01f, "ElbowLeft", this)); //upper
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-10, 0, 0) * .01f, "ElbowRight", this)); //upper
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(20, 0, 0) * .01f, "ElbowLeft", this)); //lower
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-20, 0, 0) * .01f, "ElbowRight", this)); //lower

            //legs
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -12, 0) * .01f, "HipLeft", this)); //hip
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -12, 0) * .01f, "HipRight", this)); //hip
            // Each knee gets one sphere at the joint and one 16 units (0.16 after scaling) lower,
            // both 5 units back on Z. Each ankle gets one sphere at the bone origin.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, -5) * .01f, "KneeLeft", this)); //upper
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -16, -5) * .01f, "KneeLeft", this)); //lower
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, -5) * .01f, "KneeRight", this)); //upper
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -16, -5) * .01f, "KneeRight", this)); //lower
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, 0) * .01f, "AnkleLeft", this)); //lower ankle
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, 0) * .01f, "AnkleRight", this)); //lower ankle

            // Base is called only after all 19 body spheres are in sphereCollection_Player.
            base.populateCollisionSpheres();
        }

        protected override void loadAnimationContent()
        {
            // The table has 34 slots indexed by casting AnimationType values, and this method
            // loads 34 clips, one per assignment. Every enum value used as an index must be below
            // 34, or its assignment throws IndexOutOfRangeException.
            customAnimations = new IAvatarAnimation[34];
            // One identity matrix is added per avatar bone. This keeps indexing by bone, such as
            // PropLeft in Draw, in range before any animation has written real bone transforms.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);

            for (int x = 0; x < AvatarRenderer.BoneCount; x++)
                bonesWorldSpace.Add(Matrix.Identity);

            CustomAvatarAnimationData tempCustomAnimData;

            // Each clip under Players/Avatar_Hammer is loaded as CustomAvatarAnimationData. It is
            // then wrapped in a CustomAvatarAnimationPlayer built from its name, length, body
            // keyframes and expression keyframes. The same temporary variable is reused for every
            // load.
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Idle");
            customAnimations[(int)AnimationType.Idle] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Walk");
            customAnimations[(int)AnimationType.Walk] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Run");
            customAnimations[(int)AnimationType.Run] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Jump");
            customAnimations[(int)AnimationType.Jump] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/MidAir");
            customAnimations[(int)AnimationType.MidAir] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/PreFall");
            customAnimations[(int)AnimationType.PreFall] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Fall");
            customAnimations[(int)AnimationType.Fall] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/FallHelpless");
            customAnimations[(int)AnimationType.FallHelpless] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Land");
            customAnimations[(int)AnimationType.Land] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/HurtOne");
            customAnimations[(int)AnimationType.Hurt1] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/HurtTwo");
            customAnimations[(int)AnimationType.Hurt2] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Flying");
            customAnimations[(int)AnimationType.Flying] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Tumble");
            customAnimations[(int)AnimationType.Tumble] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/JabOne");
            customAnimations[(int)AnimationType.Attack_Jab] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/JabTwo");
            customAnimations[(int)AnimationType.Attack_Jab2] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/JabThree");
            customAnimations[(int)AnimationType.Attack_Jab3] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/DashA");
            customAnimations[(int)AnimationType.Attack_Dash] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/FTilt");
            customAnimations[(int)AnimationType.Attack_FTilt] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/FSmash");
            customAnimations[(int)AnimationType.Attack_FSmash] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/UTilt");
            customAnimations[(int)AnimationType.Attack_UTilt] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/USmash");
            customAnimations[(int)AnimationType.Attack_USmash] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/DTilt");
            customAnimations[(int)AnimationType.Attack_DTilt] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/DSmash");
            customAnimations[(int)AnimationType.Attack_DSmash] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/NAir");
            customAnimations[(int)AnimationType.Attack_NAir] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/FAir");
            customAnimations[(int)AnimationType.Attack_FAir] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/UAir");
            customAnimations[(int)AnimationType.Attack_UAir] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/DAir");
            customAnimations[(int)AnimationType.Attack_DAir] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/BAir");
            customAnimations[(int)AnimationType.Attack_BAir] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/GroundDodge");
            customAnimations[(int)AnimationType.GroundDodge] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/AirDodge");
            customAnimations[(int)AnimationType.AirDodge] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Bored");
            customAnimations[(int)AnimationType.Bored] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Taunt");
            customAnimations[(int)AnimationType.Taunt] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Victory");
            customAnimations[(int)AnimationType.Victory] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);
            tempCustomAnimData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimationData>("Players/Avatar_Hammer/Defeat");
            customAnimations[(int)AnimationType.Defeat] = new CustomAvatarAnimationPlayer(tempCustomAnimData.Name, tempCustomAnimData.Length, tempCustomAnimData.Keyframes, tempCustomAnimData.ExpressionKeyframes);

            // Idle is selected only after the whole table is filled, so the starting animation
            // refers to a slot that was just loaded.
            this.currentAnimation = AnimationType.Idle;
        }

        #endregion

        #region Update Method

        /// <summary>
        /// Adds no behavior of its own; all per-frame work happens in the base Update.
        /// </summary>
        public override void Update(GameTime gameTime)
        {


            base.Update(gameTime);
        }
        #endregion

        #region Drawing Methods

        public override void Draw()
        {
            // The hammer is drawn only when both the model and the bone list exist; otherwise only
            // the base avatar draw runs.
            if (hammerModel != null && bonesWorldSpace != null)
            {
                if (hammerTexture == null)
                    hammerTexture = Game1.EmptyTexture;

                // XNA matrices apply left to right: the mesh is shifted 1.05 back on Z, turned 90°
                // about X, scaled to a tenth, then placed by the PropLeft bone's world transform.
                // Traced for the mesh origin: (0, 0, -1.05) rotates to (0, 1.05, 0), scales to (0,
                // 0.105, 0), and ends 0.105 along the bone's local Y.
                MIRIZO3DRenderHelper.DrawSRLModel_RimLight(
                    hammerModel,
                    Matrix.CreateTranslation(new Vector3(0, 0, -1.05f)) *
                    Matrix.CreateRotationX(MathHelper.ToRadians(90.0f)) *
                    Matrix.CreateScale(0.1f) *
                    bonesWorldSpace[(int)AvatarBone.PropLeft],
                    hammerTexture);
            }

            // The hammer draw call is issued before the base avatar draw.
            base.Draw();
        }
        #endregion

        #region Attack Methods

        #region Hammer/Head

        /// <summary>
        /// Places five spheres of radius 1.5 on the PropLeft bone, all at Y 0.10 and spaced 0.17
        /// apart along Z from -0.15 to 0.53. All five receive the same timing, damage, knockback,
        /// launch, hit lag and ID. For example, a call with startFrame 3 and lifeSpanInFrames 4
        /// gives every sphere start frame 3 and a 4-frame life.
        /// </summary>
        private void addHandleAttack(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Vector2 launchVector, int hitLagInFrames, string attackID)
        {
            AddAttack(1.5f, new Vector3(0, 10, -15) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Handle 1
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
            AddAttack(1.5f, new Vector3(0, 10, 2) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Handle 2
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
            AddAttack(1.5f, new Vector3(0, 10, 19) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Handle 3
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
            AddAttack(1.5f, new Vector3(0, 10, 36) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Handle 4
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
            AddAttack(1.5f, new Vector3(0, 10, 53) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Handle 5
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
        }

        /// <summary>
        /// Continues the same line past the handle: a 1.5 sphere at Z 0.70 and a much larger 4.25
        /// sphere at Z 1.00, the far end. Every attack below that uses both helpers gives the head
        /// a larger knockback than the handle.
        /// </summary>
        private void addHeadAttack(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Vector2 launchVector, int hitLagInFrames, string attackID)
        {
            AddAttack(1.5f, new Vector3(0, 10, 70) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Head 1
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
            AddAttack(4.25f, new Vector3(0, 10, 100) * .01f, "PropLeft", startFrame, lifeSpanInFrames, baseDamage, knockback, //Head 2
                launchVector, hitLagInFrames, attackID, AttackSphereType.Normal);
        }

        #endregion

        protected override void attack_genericJab()
        {
            // A jab press while Jab or Jab2 is playing advances the chain only once that clip is
            // past 266.67 ms (16/60 of a second); earlier presses do nothing. From Jab3 or any
            // other animation, the press falls to the else branch and starts JabOne, so a fourth
            // press restarts the chain.
            if (currentAnimation == AnimationType.Attack_Jab ||
                currentAnimation == AnimationType.Attack_Jab2)
            {
                if (customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds > 266.6666666666667)
                {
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
        /// Attack - Jab 1
        /// </summary>
        protected override void attack_JabOne()
        {
            // Base runs first, then the handle spheres are added. All three jabs use only the
            // handle, starting at frame 2 for 5 frames with base damage 2.
            base.attack_JabOne();
            //Spheres
            //------Hammer------
            addHandleAttack(2, 5, 2, 1.25f, new Vector2(0.5f, 0.5f), 1, "JabOne");
        }

        /// <summary>
        /// Attack - Jab 2
        /// </summary>
        protected override void attack_JabTwo()
        {
            // Differs from the first and third jabs only in knockback 1.35, a higher launch Y of
            // 0.65 and hit lag 2.
            base.attack_JabTwo();
            //------Hammer------
            addHandleAttack(2, 5, 2, 1.35f, new Vector2(0.5f, 0.65f), 2, "JabTwo");
        }

        /// <summary>
        /// Attack - Jab 3
        /// </summary>
        protected override void attack_JabThree()
        {
            // Uses exactly the same values as JabOne under its own ID.
            base.attack_JabThree();
            //------Hammer------
            addHandleAttack(2, 5, 2, 1.25f, new Vector2(0.5f, 0.5f), 1, "JabThree");
        }

        /// <summary>
        /// Attack - Dash
        /// </summary>
        protected override void attack_Dash()
        {
            //Movement
            base.attack_Dash();
            // The delayed action at frame 8 carries a horizontal vector of 1.5 whose sign follows
            // facingRight, so the push goes the way the avatar faces.
            if (facingRight)
                AddDelayedAction(8, null, new Vector2(1.5f, 0.0f));
            else
                AddDelayedAction(8, null, new Vector2(-1.5f, 0.0f));

            // A chest sphere of radius 3.5 on the Root bone and the handle spheres share start
            // frame 12, a 12-frame life and the DashA ID. The handle deals 8 damage against the
            // chest's 5.
            AddAttack(3.5f, new Vector3(0, 2, 0) * .01f, "Root", //Chest
                12, 12, 5, 1.5f, new Vector2(1f, 0.5f), 1, "DashA", AttackSphereType.Normal);
            //------Hammer------
            addHandleAttack(12, 12, 8, 1.5f, new Vector2(1.5f, 1.25f), 2, "DashA");
        }

        /// <summary>
        /// Attack - FTilt
        /// </summary>
        protected override void attack_FTilt()
        {
            // Velocity X is assigned after base.attack_FTilt, overwriting any horizontal velocity
            // set there with 0.32 toward the facing side.
            base.attack_FTilt();
            //Movement
            if (facingRight)
                velocity.X = 0.32f;
            else
                velocity.X = -0.32f;
            //------Hammer------
            addHandleAttack(3, 4, 8, 1.25f, new Vector2(1f, 0.6f), 1, "FTilt");
            // Handle and head both start at frame 3 for 4 frames; head hits deal 12 against the
            // handle's 8.
            addHeadAttack(3, 4, 12, 1.5f, new Vector2(1f, 0.6f), 3, "FTilt");
        }

        /// <summary>
        /// Attack - DTilt
        /// </summary>
        protected override void attack_DTilt()
        {
            base.attack_DTilt();
            //------Hammer------
            addHandleAttack(9, 7, 9, 1.3f, new Vector2(0.75f, 1f), 1, "DTilt");
            // Both parts start at frame 9 for 7 frames. The head adds 4 damage and uses hit lag 3
            // against the handle's 1.
            addHeadAttack(9, 7, 13, 1.75f, new Vector2(0.75f, 1f), 3, "DTilt");
        }

        /// <summary>
        /// Attack - UTilt - Starting
        /// </summary>
        protected override void attack_UTilt()
        {
            base.attack_UTilt();
            // A Root sphere of radius 4 lives 5 frames from frame 14 with a launch of (0.2, 3),
            // far steeper than the hammer's (0.1, 1.0). The hammer spheres stay out 8 frames from
            // the same start.
            AddAttack(4.0f, new Vector3(0, 2, 0) * .01f, "Root", 14, 5, 5, 1.0f, new Vector2(0.2f, 3f), 1, "UTilt", AttackSphereType.Normal);
            //------Hammer------
            addHandleAttack(14, 8, 9, 1.5f, new Vector2(0.1f, 1.0f), 1, "UTilt");
            addHeadAttack(14, 8, 12, 2.25f, new Vector2(0.1f, 1.0f), 4, "UTilt");
        }

        /// <summary>
        /// Attack - FSmash
        /// </summary>
        protected override void attack_FSmash()
        {
            base.attack_FSmash();
            //------Hammer------
            addHandleAttack(33, 9, 13, 2.5f, new Vector2(1.0f, 0.5f), 3, "FSmash");
            // The head deals 27 damage with knockback 5, the largest damage and knockback of any
            // attack here. It starts at frame 33, matched only by the third DSmash hit.
            addHeadAttack(33, 9, 27, 5f, new Vector2(1.0f, 0.5f), 7, "FSmash");
        }

        /// <summary>
        /// Attack - DSmash
        /// </summary>
        protected override void attack_DSmash()
        {
            base.attack_DSmash();
            // Three hits start at frames 19, 25 and 33, each handle/head pair under its own ID,
            // DSmash1 to DSmash3. The middle hit has launch X -1, the opposite sign of the other
            // two.
            addHandleAttack(19, 5, 7, 1f, new Vector2(1.0f, 0.8f), 1, "DSmash1"); //Handle 1
            addHeadAttack(19, 5, 12, 1.7f, new Vector2(1.0f, 0.8f), 3, "DSmash1");
            addHandleAttack(25, 4, 5, 1.4f, new Vector2(-1.0f, 1f), 1, "DSmash2"); //Handle 2
            addHeadAttack(25, 4, 16, 2.1f, new Vector2(-1.0f, 1f), 3, "DSmash2");
            addHandleAttack(33, 5, 7, 1.75f, new Vector2(1.0f, 0.5f), 1, "DSmash3"); //Handle 3
            addHeadAttack(33, 5, 12, 2.75f, new Vector2(1.0f, 0.5f), 5, "DSmash3");
        }

        /// <summary>
        /// Attack - USmash
        /// </summary>
        protected override void attack_USmash()
        {
            base.attack_USmash();
            //------Hammer------
            addHandleAttack(17, 10, 13, 1.75f, new Vector2(1.0f, 1.0f), 3, "USmash");
            // Handle and head share the 10-frame window from frame 17; the head deals 20 with
            // knockback 3 and hit lag 6.
            addHeadAttack(17, 10, 20, 3f, new Vector2(1.0f, 1.0f), 6, "USmash");
        }

        /// <summary>
        /// Attack - NAir
        /// </summary>
        protected override void attack_NAir()
        {
            //Movement
            base.attack_NAir();
            // Three delayed vertical vectors of 0.3, 0.45 and 0.6 are queued for frames 5, 18 and
            // 38.
            AddDelayedAction(5, null, new Vector2(0, 0.3f));
            AddDelayedAction(18, null, new Vector2(0, 0.45f));
            AddDelayedAction(38, null, new Vector2(0, 0.60f));
            //------Hammer------
            addHandleAttack(4, 4, 1, 1.0f, new Vector2(0.25f, 0.5f), 1, "NAir1"); //Handle 1
            // Five hits follow at frames 4, 8, 14, 22 and 31, each with its own ID, NAir1 to
            // NAir5. Launch X alternates sign from hit to hit, and head damage climbs 1, 2, 3, 4,
            // 5.
            addHeadAttack(4, 4, 1, 1.3f, new Vector2(0.25f, 0.5f), 1, "NAir1");

            addHandleAttack(8, 4, 2, 1.0f, new Vector2(-0.25f, 0.5f), 1, "NAir2"); //Handle 2
            addHeadAttack(8, 4, 2, 1.35f, new Vector2(-0.25f, 0.5f), 1, "NAir2");

            addHandleAttack(14, 4, 2, 1.0f, new Vector2(0.40f, 0.7f), 1, "NAir3"); //Handle 3
            addHeadAttack(14, 4, 3, 1.4f, new Vector2(0.40f, 0.7f), 1, "NAir3");


            addHandleAttack(22, 4, 2, 1.0f, new Vector2(-0.40f, 0.7f), 1, "NAir4"); //Handle 4
            addHeadAttack(22, 4, 4, 1.45f, new Vector2(-0.40f, 0.7f), 2, "NAir4");

            // Only this last hit lasts 5 frames instead of 4, and it has the largest launch, (0.5,
            // 1.0).
            addHandleAttack(31, 5, 3, 1.0f, new Vector2(0.5f, 1.0f), 1, "NAir5"); //Handle 5
            addHeadAttack(31, 5, 5, 1.5f, new Vector2(0.5f, 1.0f), 2, "NAir5");
        }

        /// <summary>
        /// Attack - FAir
        /// </summary>
        protected override void attack_FAir()
        {
            // The upward 0.5 delayed action is queued for frame 24, the same frame the hammer
            // spheres start.
            base.attack_FAir();
            //Movement
            AddDelayedAction(24, null, new Vector2(0, 0.5f));
            //------Hammer------
            addHandleAttack(24, 10, 15, 2.5f, new Vector2(1.0f, 0.6f), 4, "FAir");
            // The head deals 23 damage with knockback 4.5 and hit lag 8, the largest hit lag of
            // any attack here, over a 10-frame window.
            addHeadAttack(24, 10, 23, 4.5f, new Vector2(1.0f, 0.6f), 8, "FAir");
        }

        /// <summary>
        /// Attack - DAir - Looped
        /// </summary>
        protected override void attack_DAir()
        {
            base.attack_DAir();
            //------Hammer------
            addHandleAttack(02, 50, 5, 1.0f, new Vector2(0.15f, 1.0f), 1, "DAir");
            addHeadAttack(2, 50, 9, 1.3f, new Vector2(0.15f, 1.0f), 1, "DAir");
        }

        /// <summary>
        /// Attack - BAir
        /// </summary>
        protected override void attack_BAir()
        {
            // Launch X is -1, the opposite sign of the forward attacks' launch. Both parts are
            // live from frame 2 for 10 frames.
            base.attack_BAir();
            //------Hammer------
            addHandleAttack(2, 10, 7, 1.4f, new Vector2(-1.0f, 0.5f), 2, "BAir");
            addHeadAttack(2, 10, 12, 1.85f, new Vector2(-1.0f, 0.5f), 4, "BAir");
        }

        /// <summary>
        /// Attack - UAir
        /// </summary>
        protected override void attack_UAir()
        {
            // Handle and head start at frame 15 for 6 frames, with a nearly vertical launch of
            // (-0.1, 1.0).
            base.attack_UAir();
            //------Hammer------
            addHandleAttack(15, 6, 12, 1.75f, new Vector2(-0.1f, 1.0f), 3, "UAir");
            addHeadAttack(15, 6, 19, 2.6f, new Vector2(-0.1f, 1.0f), 5, "UAir");
        }


        protected override void taunt()
        {
            base.taunt();

            // After the base taunt, two actions named impact_2low are queued for frames 40 and 55
            // with a null vector. The movement actions elsewhere do the reverse: a null name with
            // a vector.
            AddDelayedAction(40, "impact_2low", null);
            AddDelayedAction(55, "impact_2low", null);
        }
        #endregion
    }
}
