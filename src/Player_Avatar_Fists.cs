/*
 * Specializes Player_Avatar with one character's numbers and assets. Initialize writes movement
 * and jump stats. populateCollisionSpheres attaches body spheres to named skeleton points.
 * loadAnimationContent loads 34 custom clips into slots indexed by AnimationType. Each attack
 * override calls its base method and then queues attack spheres through AddAttack, and some first
 * change velocity or schedule a delayed action. The class adds no fields; it works through state
 * the base class shares: currentAnimation, customAnimations, velocity, facingRight and
 * sphereCollection_Player. attack_genericJab and uniquePlayerBehaviour read the playback position
 * of the current clip to choose combo steps and to scale vertical velocity.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace Avatar_Rumble_2 {
    /// <summary>
    /// The character's tuning lives entirely in the overrides below: stats, body spheres, animation
    /// clips and the attack sphere data passed to AddAttack.
    /// </summary>
    public class Player_Avatar_Fists : Player_Avatar {


        #region Constructors
        /// <summary>
        /// Starts on the Stand0 preset from the XNA avatar library, because no custom clips exist
        /// yet; loadAnimationContent later fills customAnimations and switches currentAnimation to
        /// Idle.
        /// </summary>
        public Player_Avatar_Fists() {
            AvatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
        }
        #endregion

        #region Subroutines
        /// <summary>
        /// The stats are assigned before base.Initialize, so anything the base does with them
        /// during initialization sees this character's values. Moving the base call to the top
        /// would let it run with whatever values the fields held before.
        /// </summary>
        public override void Initialize() {
            #region Stats
            HEIGHT = 15;
            WIDTH = 4;
            WEIGHT = 0.55f;             //how easily the player will be knocked back
            WALK_SPEED = 0.35f;         //max speed when walking
            RUN_SPEED = 1.3f;           //max speed when running
            AIR_SPEED = 1.25f;          //max speed when moving in the air
            MAX_FALL_SPEED = 1.55f;     //max speed when falling vertically
            DEACCEL_SPEED_GROUND = 0.85f;       //how fast your player loses horizontal velocity on the ground
            ACCEL_SPEED_AIR = 0.275f;     //how fast you player moves horizontally while in the air
            DEACCEL_SPEED_AIR = 0.95f;  //how fast your player loses horizontal velocity while in the air
            JUMP_POWER = 1.75f;         //how powerful your players jump will be
            MAX_JUMPS = 3;              //how many jumps your player can get off before touching the ground, not including midair jumps or airdodges
            #endregion
            base.Initialize();
        }

        /// <summary>
        /// Only forwards to the base loader; the trailing return has no effect.
        /// </summary>
        protected override void loadContent() {
            base.loadContent();
            return;
        }

        /// <summary>
        /// Every offset is written in hundredths and scaled by 0.01f, so (0, 12, 0) becomes (0,
        /// 0.12, 0) relative to the named point, and each sphere is given this player as owner. The
        /// spheres are added before base.populateCollisionSpheres runs, so anything the base does
        /// with sphereCollection_Player afterwards already includes them.
        /// </summary>
        protected override void populateCollisionSpheres() {
            sphereCollection_Player.Add(new CollisionSphere_Player(2, new Vector3(0, 12, 0) * 0.01f, "Head", this));

            // The two back spheres mirror each other on Y, at 0.06 above and 0.06 below the
            // BackUpper and BackLower points.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(0, 6, 0) * 0.01f, "BackUpper", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(0, -6, 0) * 0.01f, "BackLower", this));

            // Left and right spheres mirror on X: positive offsets go with the Left names and
            // negative offsets with the Right names. Each shoulder name gets two spheres, one 0.06
            // out here and one 0.20 out below, so one name can appear more than once in the
            // collection.
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(6, 0, 0) * 0.01f, "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(-6, 0, 0) * 0.01f, "ShoulderRight", this));

            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(20, 0, 0) * 0.01f, "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-20, 0, 0) * 0.01f, "ShoulderRight", this));

            // Each elbow name also gets two spheres along the forearm direction, at 0.10 and 0.20
            // out, both with a leading value of 0.75.
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(10, 0, 0) * 0.01f, "ElbowLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-10, 0, 0) * 0.01f, "ElbowRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(20, 0, 0) * 0.01f, "ElbowLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-20, 0, 0) * 0.01f, "ElbowRight", this));

            // Both hip spheres use the same offset of 0.12 down Y; they differ only in the named
            // point they follow.
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, -12, 0) * 0.01f, "HipLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, -12, 0) * 0.01f, "HipRight", this));

            // Each knee gets two spheres pushed 0.05 back on Z. The second sits a further 0.16
            // down Y, which places one sphere at the knee and one lower down the leg.
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, 0, -5) * 0.01f, "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, -16, -5) * 0.01f, "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, 0, -5) * 0.01f, "KneeRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, -16, -5) * 0.01f, "KneeRight", this));

            // With a zero offset the sphere is centred on the named point itself.
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, 0, 0) * 0.01f, "AnkleLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1f, new Vector3(0, 0, 0) * 0.01f, "AnkleRight", this));

            base.populateCollisionSpheres();
        }

        /// <summary>
        /// This override does not call the base method, so it alone sets up the clip table, the
        /// bone buffer and the starting animation for this character.
        /// </summary>
        protected override void loadAnimationContent() {
            #region Animation setup

            // Slots are indexed by casting AnimationType to int, and the 34 loads below fill 34
            // slots. An enum member whose value is 34 or more would throw
            // IndexOutOfRangeException, and any slot that no block assigns stays null.
            customAnimations = new IAvatarAnimation[34];

            // Passing the capacity alone would leave Count at zero. Adding one Identity matrix per
            // bone makes Count equal AvatarRenderer.BoneCount, so per-bone indexed reads and
            // writes work from the first frame, before any real pose is written.
            bonesWorldSpace = new System.Collections.Generic.List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            // Each block loads one serialized clip from the Players/Avatar_Fists content folder
            // through ContentDynamic. It copies the clip's name, length, body keyframes and
            // expression keyframes into a new player stored in the matching slot. This local is
            // overwritten by every load and is not kept.
            CustomAvatarAnimation.CustomAvatarAnimationData loadedData;
            #region Movement
            // The asset name only selects the file; which slot the clip lands in is decided solely
            // by the AnimationType cast on the following assignment.
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Idle");

            customAnimations[(int)AnimationType.Idle] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Walk");

            customAnimations[(int)AnimationType.Walk] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Run");

            customAnimations[(int)AnimationType.Run] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Jump");

            customAnimations[(int)AnimationType.Jump] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/MidAir");

            customAnimations[(int)AnimationType.MidAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/PreFall");

            customAnimations[(int)AnimationType.PreFall] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Fall");

            customAnimations[(int)AnimationType.Fall] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/FallHelpless");

            customAnimations[(int)AnimationType.FallHelpless] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Land");

            customAnimations[(int)AnimationType.Land] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            // Asset names do not always match enum names: HurtOne fills Hurt1 and HurtTwo fills
            // Hurt2. Renaming either side means keeping this pairing by hand.
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/HurtOne");

            customAnimations[(int)AnimationType.Hurt1] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/HurtTwo");

            customAnimations[(int)AnimationType.Hurt2] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Flying");

            customAnimations[(int)AnimationType.Flying] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Tumble");

            customAnimations[(int)AnimationType.Tumble] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );
            #endregion
            #region Standard attacks
            // JabOne, JabTwo and JabThree fill Attack_Jab, Attack_Jab2 and Attack_Jab3, the three
            // slots that attack_genericJab steps through.
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/JabOne");

            customAnimations[(int)AnimationType.Attack_Jab] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/JabTwo");

            customAnimations[(int)AnimationType.Attack_Jab2] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/JabThree");

            customAnimations[(int)AnimationType.Attack_Jab3] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            // The file DashA fills the Attack_Dash slot.
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/DashA");

            customAnimations[(int)AnimationType.Attack_Dash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/FTilt");

            customAnimations[(int)AnimationType.Attack_FTilt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/FSmash");

            customAnimations[(int)AnimationType.Attack_FSmash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/UTilt");

            customAnimations[(int)AnimationType.Attack_UTilt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/USmash");

            customAnimations[(int)AnimationType.Attack_USmash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/DTilt");

            customAnimations[(int)AnimationType.Attack_DTilt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/DSmash");

            customAnimations[(int)AnimationType.Attack_DSmash] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/NAir");

            customAnimations[(int)AnimationType.Attack_NAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/FAir");

            customAnimations[(int)AnimationType.Attack_FAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/UAir");

            customAnimations[(int)AnimationType.Attack_UAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/DAir");

            customAnimations[(int)AnimationType.Attack_DAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/BAir");

            customAnimations[(int)AnimationType.Attack_BAir] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );
            #endregion
            #region Dodges
            // The ground and air dodge clips are loaded like any other clip. Nothing in this class
            // triggers them.
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/GroundDodge");

            customAnimations[(int)AnimationType.GroundDodge] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/AirDodge");

            customAnimations[(int)AnimationType.AirDodge] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );
            #endregion
            #region Idle Animations
            // Bored and Taunt are loaded here; the taunt clip is the one that the sound timing in
            // taunt lines up against.
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Bored");

            customAnimations[(int)AnimationType.Bored] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Taunt");

            customAnimations[(int)AnimationType.Taunt] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );
            #endregion
            #region Victory Animations
            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Victory");

            customAnimations[(int)AnimationType.Victory] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );

            loadedData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Players/Avatar_Fists/Defeat");

            customAnimations[(int)AnimationType.Defeat] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(
                loadedData.Name,
                loadedData.Length,
                loadedData.Keyframes,
                loadedData.ExpressionKeyframes
                );
            #endregion

            // Selected only after every slot is filled, so the starting clip already exists when
            // it becomes current.
            currentAnimation = AnimationType.Idle;

            #endregion
        }
        #endregion

        #region Methods
        public override void Update(GameTime gameTime) {
            base.Update(gameTime);
        }

        /// <summary>
        /// While the neutral air clip is in its first 500 ms and velocity.Y is negative, vertical
        /// velocity is multiplied by 0.75 on each call. For example, -1.0 becomes -0.75 and then
        /// -0.5625. Positive Y and later playback are left alone. This runs before the base
        /// behaviour, so the base sees the reduced value.
        /// </summary>
        protected override void uniquePlayerBehaviour(GameTime gameTime) {
            // CurrentPosition belongs to the clip in the currentAnimation slot, so this check
            // assumes that slot was filled by loadAnimationContent.
            if ((currentAnimation == AnimationType.Attack_NAir) && (velocity.Y < 0) && (customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds < 500)) {
                velocity.Y *= 0.75f;
            }
            base.uniquePlayerBehaviour(gameTime);
        }

        #region Attacks
        /// <summary>
        /// Chains the three jabs. If Jab or Jab2 is playing and more than 133.3333 ms have elapsed,
        /// the next jab starts. Earlier presses are ignored, so there is no restart and no queue.
        /// From any other animation, including Jab3, the chain restarts at JabOne. Example: a press
        /// 100 ms into Jab does nothing, and a press at 150 ms starts JabTwo.
        /// </summary>
        protected override void attack_genericJab() {
            // Attack_Jab3 is deliberately absent from this test, so pressing during the third jab
            // falls to the else branch and begins JabOne again.
            if ((currentAnimation == AnimationType.Attack_Jab) || (currentAnimation == AnimationType.Attack_Jab2)) {
                if (customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds > 133.3333) {
                    if (currentAnimation == AnimationType.Attack_Jab)
                        attack_JabTwo();
                    else
                        attack_JabThree();
                }
            }
            else
                attack_JabOne();
        }

        protected override void attack_JabOne() {
            base.attack_JabOne();

            // The call carries no //knockback marker, but its arguments are laid out like those of
            // JabTwo and JabThree.
            AddAttack(2.5f, new Vector3(0, 2, 0) * 0.01f, "SpecialLeft", 0, 10, 1, 0.50f, new Vector2(0.5f, 1.00f), 1, "JabOne", AttackSphereType.Normal);
        }

        /// <summary>
        /// This method has no timing guard of its own; attack_genericJab decides when it may run.
        /// </summary>
        protected override void attack_JabTwo() {
            base.attack_JabTwo();

            // Adds 0.25 in the facing direction to whatever horizontal speed is already present,
            // so a step forward stacks with existing movement rather than replacing it.
            if (facingRight)
                this.velocity.X += 0.25f;
            else
                this.velocity.X -= 0.25f;

            AddAttack(2.5f, new Vector3(0, 2, 0) * 0.01f, "SpecialLeft", 0, 10, 1, //knockback 
                0.75f, new Vector2(0.7f, 1.00f), 1, "JabTwo", AttackSphereType.Normal);
        }

        protected override void attack_JabThree() {
            base.attack_JabThree();

            AddAttack(2.5f, new Vector3(0, 2, 0) * 0.01f, "SpecialLeft", 0, 10, 1, //knockback 
                0.75f, new Vector2(0.5f, 1.00f), 1, "JabThree", AttackSphereType.Normal);
        }

        /// <summary>
        /// Both hits are queued in one call: a ToeLeft sphere and then a heavier ToeRight sphere,
        /// whose fourth arguments are 6 and 18.
        /// </summary>
        protected override void attack_Dash() {
            base.attack_Dash();
            // Scaling keeps the sign, so the dash carries on in its current direction: a run speed
            // of 1.3 becomes 1.95, and -1.3 becomes -1.95. A standing player with zero velocity
            // stays at zero.
            this.velocity.X *= 1.5f;

            AddAttack(2.5f, new Vector3(0, 2, 0) * 0.01f, "ToeLeft", 6, 8, 3, 0.8f, //knockback 
                new Vector2(0.6f, 1.00f), 1, "Dash1", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeRight", 18, 8, 3, //knockback 
                1.10f, new Vector2(1f, 1.00f), 2, "Dash2", AttackSphereType.Normal);
        }

        protected override void attack_FTilt() {
            base.attack_FTilt();

            // Assigns rather than adds, so any earlier horizontal speed is discarded and the tilt
            // always moves at exactly 0.75 toward the facing side.
            if (facingRight)
                this.velocity.X = 0.75f;
            else
                this.velocity.X = -0.75f;

            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeRight", 2, 9, 7, //knockback 
                1.20f, new Vector2(1f, 0.8f), 1, "FTilt", AttackSphereType.Normal);
        }

        protected override void attack_DTilt() {
            base.attack_DTilt();

            // Like the forward tilt, this overwrites horizontal speed, here with 1 toward the
            // facing side.
            if (facingRight)
                this.velocity.X = 1;
            else
                this.velocity.X = -1;

            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeLeft", 4, 12, 5, //knockback 
                1.10f, new Vector2(0.4f, 1f), 1, "DTilt", AttackSphereType.Normal);
        }

        protected override void attack_UTilt() {
            base.attack_UTilt();

            // Two spheres share the name UTilt. One sits on Root with a zero offset and a larger
            // leading value, and the other sits on SpecialLeft with stronger following values.
            AddAttack(4.5f, new Vector3(0, 0, 0) * 0.01f, "Root", 3, 9, 4, //knockback 
                1.00f, new Vector2(0.1f, 1f), 1, "UTilt", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "SpecialLeft", 3, 9, 6, //knockback 
                1.35f, new Vector2(0.1f, 1f), 1, "UTilt", AttackSphereType.Normal);
        }

        protected override void attack_FSmash() {
            base.attack_FSmash();

            // The delayed action receives a unit vector toward the facing side and no string;
            // taunt uses the opposite form. The first argument, 20, sits just before the 21 passed
            // as the fourth argument of both smash spheres below.
            if (facingRight)
                AddDelayedAction(20, null, new Vector2(1, 0));
            else
                AddDelayedAction(20, null, new Vector2(-1, 0));

            // Two spheres share the name FSmash: one on Root and a stronger one on SpecialLeft.
            // Both use the same timing arguments and the same direction vector.
            AddAttack(4f, new Vector3(0, 2, 0) * 0.01f, "Root", 21, 10, 7, 1.25f, new Vector2(1, 0.6f), 1, "FSmash", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "SpecialLeft", 21, 10, 12, 1.65f, new Vector2(1, 0.6f), 3, "FSmash", AttackSphereType.Normal);
        }

        protected override void attack_DSmash() {
            base.attack_DSmash();

            // The two DSmash spheres both sit on ToeRight and differ in fourth argument (14 and
            // 30), in strength and in the sign of the vector's X component, -1 for the first and
            // +1 for the second.
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeRight", 14, 10, 9, 1.3f, new Vector2(-1, 0.75f), 2, "DSmash1", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeRight", 30, 10, 11, 1.8f, new Vector2(1, 0.9f), 4, "DSmash2", AttackSphereType.Normal);
        }

        protected override void attack_USmash() {
            base.attack_USmash();

            // Like the forward smash, this pairs a Root sphere with a stronger SpecialLeft sphere
            // under one name, with both at fourth argument 22.
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "Root", 22, 10, 10, 1.3f, new Vector2(0.8f, 1), 2, "USmash", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "SpecialLeft", 22, 10, 14, 1.85f, new Vector2(0.4f, 1), 5, "USmash", AttackSphereType.Normal);
        }

        /// <summary>
        /// Queues twelve spheres in three layers: Neck at +0.02, Root at -0.15 and Root at -0.55.
        /// Each layer has four hits, NAir1 to NAir4, at fourth arguments 3, 10, 17 and 24, which
        /// are 7 apart. The X component of their vectors alternates in sign, and the lowest layer
        /// pushes hardest. uniquePlayerBehaviour scales vertical velocity while this clip is in its
        /// first 500 ms.
        /// </summary>
        protected override void attack_NAir() {
            base.attack_NAir();

            AddAttack(3.5f, new Vector3(0, 2, 0) * 0.01f, "Neck", 3, 4, 1, 0.8f, new Vector2(0.25f, 0.5f), 0, "NAir1", AttackSphereType.Normal);
            AddAttack(3.5f, new Vector3(0, 2, 0) * 0.01f, "Neck", 10, 4, 1, 0.8f, new Vector2(-0.25f, 0.5f), 0, "NAir2", AttackSphereType.Normal);
            AddAttack(3.5f, new Vector3(0, 2, 0) * 0.01f, "Neck", 17, 4, 2, 0.8f, new Vector2(0.25f, 0.5f), 0, "NAir3", AttackSphereType.Normal);
            AddAttack(3.5f, new Vector3(0, 2, 0) * 0.01f, "Neck", 24, 4, 2, 0.8f, new Vector2(-0.25f, 0.5f), 0, "NAir4", AttackSphereType.Normal);

            AddAttack(3.25f, new Vector3(0, -15, 0) * 0.01f, "Root", 3, 4, 1, 0.9f, new Vector2(0.5f, 0.75f), 0, "NAir1", AttackSphereType.Normal);
            AddAttack(3.25f, new Vector3(0, -15, 0) * 0.01f, "Root", 10, 4, 2, 0.9f, new Vector2(-0.5f, 0.75f), 0, "NAir2", AttackSphereType.Normal);
            AddAttack(3.25f, new Vector3(0, -15, 0) * 0.01f, "Root", 17, 4, 2, 0.9f, new Vector2(0.5f, 0.75f), 0, "NAir3", AttackSphereType.Normal);
            AddAttack(3.25f, new Vector3(0, -15, 0) * 0.01f, "Root", 24, 4, 3, 0.9f, new Vector2(-0.5f, 0.75f), 0, "NAir4", AttackSphereType.Normal);

            AddAttack(3f, new Vector3(0, -55, 0) * 0.01f, "Root", 3, 4, 2, 0.9f, new Vector2(0.75f, 1f), 1, "NAir1", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, -55, 0) * 0.01f, "Root", 10, 4, 2, 0.9f, new Vector2(-0.75f, 1f), 1, "NAir2", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, -55, 0) * 0.01f, "Root", 17, 4, 3, 0.9f, new Vector2(0.75f, 1f), 1, "NAir3", AttackSphereType.Normal);
            AddAttack(3f, new Vector3(0, -55, 0) * 0.01f, "Root", 24, 4, 3, 0.9f, new Vector2(-0.75f, 1f), 1, "NAir4", AttackSphereType.Normal);
        }

        protected override void attack_FAir() {
            base.attack_FAir();

            // FAir is a single ToeLeft sphere whose vector has a positive X component.
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeLeft", 3, 13, 6, 1.45f, new Vector2(1, 0.75f), 1, "FAir", AttackSphereType.Normal);
        }

        protected override void attack_DAir() {
            base.attack_DAir();

            // DAir is the only attack here whose vector has a negative Y component, and it sits on
            // SpecialRight rather than a left-side point.
            AddAttack(3.25f, new Vector3(0, 2, 0) * 0.01f, "SpecialRight", 23, 7, 12, 1.5f, new Vector2(0.2f, -1), 4, "DAir", AttackSphereType.Normal);
        }

        protected override void attack_BAir() {
            base.attack_BAir();

            // BAir has the largest strength value in this class (2f), and its vector's X component
            // is -1.
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeLeft", 8, 10, 9, 2f, new Vector2(-1f, 0.8f), 4, "BAir", AttackSphereType.Normal);
        }

        protected override void attack_UAir() {
            base.attack_UAir();

            // UAir is a single ToeLeft sphere with the vector (0.4, 1).
            AddAttack(3f, new Vector3(0, 2, 0) * 0.01f, "ToeLeft", 8, 8, 7, 1.4f, new Vector2(0.4f, 1), 1, "UAir", AttackSphereType.Normal);
        }
        #endregion

        #region Taunt
        /// <summary>
        /// Schedules a delayed action at 28 with the string swoosh_low and no vector, the reverse
        /// of the forward smash, which passes a vector and no string.
        /// </summary>
        protected override void taunt() {
            base.taunt();

            AddDelayedAction(28, "swoosh_low", null);
        }
        #endregion

        #endregion
    }
}
