/*
 * Defines one fighter character on top of Player_Avatar: it sets movement constants, loads an
 * energy ball model and texture, builds body collision spheres plus two small spheres on the hand
 * props, loads one custom animation per listed animation type and registers hit spheres for each
 * attack. Most attacks go through four helpers that pair a weaker Normal sphere on an elbow with a
 * full-strength EnergyBall sphere below a hand prop, using the same start frame, lifetime, launch
 * vector, hit lag and ID. Update and MenuUpdate share one millisecond timer that spawns particles
 * at both hand spheres. Draw renders every relevant EnergyBall attack sphere with the loaded
 * model. populateCollisionSpheres must run before either update method, because it assigns the
 * hand spheres they read, and loadContent must run before Draw uses the model.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatar_Rumble_2
{
    /// <summary>
    /// Character variant whose attacks come mainly from the hands. Stats are set in Initialize, and
    /// attack timing and strength live in the attack overrides near the end.
    /// </summary>
    public class Player_Avatar_Ki : Player_Avatar
    {
        /// <summary>
        /// Particle bursts per second used by both update methods. The threshold 1000 / 12 is
        /// integer division and yields 83 ms, so bursts fire at no less than 83 ms intervals.
        /// </summary>
        private const int PARTICLES_PER_SEC = 12;
        /// <summary>
        /// Milliseconds gathered since the last particle burst, shared by Update and MenuUpdate. It
        /// is reset to 0 rather than reduced by the threshold, so leftover time is dropped: with 16
        /// ms frames the sums go 16, 32, 48, 64, 80, 96, so a burst fires every 96 ms, about 10.4
        /// per second rather than 12.
        /// </summary>
        private int particleEffectTimer = 0;
        #region Variables and Properties

        /// <summary>
        /// Random offset added to each energy ball's radius when it is drawn. Update sets it anew
        /// on every call, so the balls flicker in size. MenuUpdate never changes it.
        /// </summary>
        private float energyBallRadiusJitter = 0.0f;
        /// <summary>
        /// Mesh drawn for every relevant EnergyBall attack sphere in Draw. It is loaded in
        /// loadContent.
        /// </summary>
        private Model energyBallModel;
        /// <summary>
        /// Texture passed alongside energyBallModel to the rim-light draw call.
        /// </summary>
        private Texture2D energyBallTexture;
        /// <summary>
        /// Sphere on the PropLeft bone with zero offset. Its Center is where the left-hand
        /// particles spawn, so it must be assigned by populateCollisionSpheres before Update or
        /// MenuUpdate runs.
        /// </summary>
        private CollisionSphere_Player leftHand;
        /// <summary>
        /// Right-hand counterpart of leftHand, attached to PropRight and used the same way for
        /// particles.
        /// </summary>
        private CollisionSphere_Player rightHand;
        /// <summary>
        /// Per-bone list that loadAnimationContent fills with 1.0 for each of
        /// AvatarRenderer.BoneCount bones.
        /// </summary>
        private List<float> bodyMultipliers = new List<float>();
        /// <summary>
        /// Per-bone list that loadAnimationContent fills with 0.0 for each bone, in step with
        /// bodyMultipliers.
        /// </summary>
        private List<float> prevRot = new List<float>();

        #endregion

        #region Basic Methods

        /// <summary>
        /// Starts from the stock Stand0 preset. The custom animations only exist after
        /// loadAnimationContent has run.
        /// </summary>
        public Player_Avatar_Ki()
        {
            this.AvatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
        }

        /// <summary>
        /// Every constant is assigned before base.Initialize is called, so any use of them inside
        /// the base method sees this character's values.
        /// </summary>
        public override void Initialize()
        {
            #region properties

            // Size of the character, kept separate from the collision spheres built in
            // populateCollisionSpheres.
            HEIGHT = 15;
            WIDTH = 4;

            // Ground speeds, where running is a little over three times walking (1.1 / 0.32 ≈
            // 3.4).
            WALK_SPEED = 0.32f;
            RUN_SPEED = 1.1f;

            // Air movement cap and the cap on downward speed.
            AIR_SPEED = 1.2f;
            MAX_FALL_SPEED = 1.5f;

            // Acceleration and slowdown factors for ground and air movement. How they are applied
            // lives in the base class.
            DEACCEL_SPEED_GROUND = 0.85f;
            ACCEL_SPEED_AIR = 0.22f;
            DEACCEL_SPEED_AIR = 0.95f;

            // attack_UAir also reads this value and raises upward velocity to at least 0.55 of it,
            // which is 1.0175.
            JUMP_POWER = 1.85f;

            #endregion

            base.Initialize();
        }

        /// <summary>
        /// Loads through the shared Game1 content manager, then calls the base loader.
        /// </summary>
        protected override void loadContent()
        {
            // Draw needs the model and the texture below, and a missing asset makes Load throw
            // here rather than at draw time.
            energyBallModel = Game1.Instance.Content.Load<Model>(@"Players/Avatar_Ki/prop_energyBall");
            energyBallTexture = Game1.Instance.Content.Load<Texture2D>(@"Players/Avatar_Ki/energyBallUVs");

            base.loadContent();
        }

        /// <summary>
        /// Adds body hurt spheres to sphereCollection_Player. Each one has a radius, an offset from
        /// a named bone and that bone's name. Offsets are written in hundredths and scaled by
        /// 0.01f, so (0, 12, 0) becomes (0, 0.12, 0). Several bones get two spheres with different
        /// offsets. The hand spheres are added last and kept in fields. The base method is called
        /// only after all of them are in the list.
        /// </summary>
        protected override void populateCollisionSpheres()
        {
            // Largest sphere, radius 2.0, placed 0.12 above the Head bone.
            sphereCollection_Player.Add(new CollisionSphere_Player(2.00f, new Vector3(0, 12, 0) * 0.01f, "Head", this));

            // The back gets two spheres of radius 1.75, one 0.06 above and one 0.06 below the same
            // bone name, which cover the torso length.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.750f, new Vector3(0, 6, 0) * 0.01f, "BackUpper", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.750f, new Vector3(0, -6, 0) * 0.01f, "BackLower", this));

            // Left and right offsets are mirrored on x, +0.06 for the left and -0.06 for the
            // right.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.00f, new Vector3(6, 0, 0) * 0.01f, "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.00f, new Vector3(-6, 0, 0) * 0.01f, "ShoulderRight", this));
            // A second, smaller sphere on the same shoulder bone, 0.20 out along x, extends
            // coverage along the arm.
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(20, 0, 0) * 0.01f, "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-20, 0, 0) * 0.01f, "ShoulderRight", this));

            // Elbow bones each get two spheres, at 0.10 and 0.20 along x, again mirrored between
            // sides.
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(10, 0, 0) * 0.01f, "ElbowLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-10, 0, 0) * 0.01f, "ElbowRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(20, 0, 0) * 0.01f, "ElbowLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(-20, 0, 0) * 0.01f, "ElbowRight", this));

            // Both hip spheres use the same downward offset of 0.12, and only the bone name
            // differs.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -12, 0) * 0.01f, "HipLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -12, 0) * 0.01f, "HipRight", this));

            // Each knee has one sphere 0.05 back on z and another 0.16 further down at the same
            // depth, covering the shin.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, -5) * 0.01f, "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -16, -5) * 0.01f, "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, -5) * 0.01f, "KneeRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, -16, -5) * 0.01f, "KneeRight", this));

            // Ankle spheres sit exactly on their bones with zero offset.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, 0) * 0.01f, "AnkleLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0, 0, 0) * 0.01f, "AnkleRight", this));

            // The hand sphere has a tiny radius and zero offset, so its Center follows the
            // PropLeft bone directly. The reference is kept so the particle code can read it.
            leftHand = new CollisionSphere_Player(0.25f, new Vector3(0, 0, 0), "PropLeft", this);
            sphereCollection_Player.Add(leftHand);
            // Mirror of the left hand on PropRight.
            rightHand = new CollisionSphere_Player(0.25f, new Vector3(0, 0, 0), "PropRight", this);
            sphereCollection_Player.Add(rightHand);

            // Called after every sphere of this class has been added, so whatever the base method
            // does with the collection includes them.
            base.populateCollisionSpheres();
        }

        /// <summary>
        /// Fills customAnimations from files under Players/Avatar_Ki, prepares one world-space
        /// matrix and one multiplier and rotation entry per bone, and finally poses the avatar in
        /// Idle at 100 ms. TimeSpan.TicksPerMillisecond * 100 is 1,000,000 ticks.
        /// </summary>
        protected override void loadAnimationContent()
        {
            // Indexed by the integer value of AnimationType, with Defeat as the top index. Slots
            // whose type is not loaded below stay null.
            customAnimations = new IAvatarAnimation[(int)AnimationType.Defeat + 1];

            // Sets up the bones for transuition animations
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            // Starts every bone at Matrix.Identity so the list has BoneCount usable entries.
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            // Reused for every load below, and each player is built from its Name, Length,
            // Keyframes and ExpressionKeyframes.
            CustomAvatarAnimation.CustomAvatarAnimationData animationData;
            #region Load Animations
            // Loaded through ContentDynamic rather than Content, the manager loadContent uses.
            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Idle");
            customAnimations[(int)AnimationType.Idle] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Walk");
            customAnimations[(int)AnimationType.Walk] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Run");
            customAnimations[(int)AnimationType.Run] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Jump");
            customAnimations[(int)AnimationType.Jump] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/MidAir");
            customAnimations[(int)AnimationType.MidAir] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/PreFall");
            customAnimations[(int)AnimationType.PreFall] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Fall");
            customAnimations[(int)AnimationType.Fall] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/FallHelpless");
            customAnimations[(int)AnimationType.FallHelpless] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Land");
            customAnimations[(int)AnimationType.Land] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            // The file names HurtOne and HurtTwo go into the Hurt1 and Hurt2 slots, so the file
            // name and the enum name differ here.
            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/HurtOne");
            customAnimations[(int)AnimationType.Hurt1] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/HurtTwo");
            customAnimations[(int)AnimationType.Hurt2] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Flying");
            customAnimations[(int)AnimationType.Flying] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Tumble");
            customAnimations[(int)AnimationType.Tumble] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            // The three jab files fill Attack_Jab, Attack_Jab2 and Attack_Jab3, which
            // attack_genericJab uses to chain jabs.
            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/JabOne");
            customAnimations[(int)AnimationType.Attack_Jab] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/JabTwo");
            customAnimations[(int)AnimationType.Attack_Jab2] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/JabThree");
            customAnimations[(int)AnimationType.Attack_Jab3] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            // The file DashA fills the Attack_Dash slot.
            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/DashA");
            customAnimations[(int)AnimationType.Attack_Dash] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/FTilt");
            customAnimations[(int)AnimationType.Attack_FTilt] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/FSmash");
            customAnimations[(int)AnimationType.Attack_FSmash] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/UTilt");
            customAnimations[(int)AnimationType.Attack_UTilt] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/USmash");
            customAnimations[(int)AnimationType.Attack_USmash] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/DTilt");
            customAnimations[(int)AnimationType.Attack_DTilt] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/DSmash");
            customAnimations[(int)AnimationType.Attack_DSmash] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/NAir");
            customAnimations[(int)AnimationType.Attack_NAir] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/FAir");
            customAnimations[(int)AnimationType.Attack_FAir] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/UAir");
            customAnimations[(int)AnimationType.Attack_UAir] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/DAir");
            customAnimations[(int)AnimationType.Attack_DAir] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/BAir");
            customAnimations[(int)AnimationType.Attack_BAir] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/GroundDodge");
            customAnimations[(int)AnimationType.GroundDodge] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/AirDodge");
            customAnimations[(int)AnimationType.AirDodge] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Bored");
            customAnimations[(int)AnimationType.Bored] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Taunt");
            customAnimations[(int)AnimationType.Taunt] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Victory");
            customAnimations[(int)AnimationType.Victory] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            // Defeat is the last slot, matching the array length of (int)AnimationType.Defeat + 1.
            animationData = Game1.Instance.ContentDynamic.Load<CustomAvatarAnimation.CustomAvatarAnimationData>(@"Players/Avatar_Ki/Defeat");
            customAnimations[(int)AnimationType.Defeat] = new CustomAvatarAnimation.
                CustomAvatarAnimationPlayer(animationData.Name, animationData.Length,
                    animationData.Keyframes, animationData.ExpressionKeyframes);

            #endregion

            //Ensures that when the first animation starts storing multipliers that it can store them all!
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                // bodyMultipliers gets one 1.0 entry for each bone of the renderer.
                bodyMultipliers.Add(1.0f);
                // prevRot is filled in the same loop, so both lists end up with the same length.
                prevRot.Add(0.0f);
            }

            //Initializes
            LoadAndDrawAnimation(AnimationType.Idle, TimeSpan.TicksPerMillisecond * 100);
        }

        #endregion

        #region Update/Draw

        /// <summary>
        /// Sets the jitter again and may emit particles before base.Update runs.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Lerp from -0.5 to 0.5 with t drawn from [0, 1) gives -0.5 + t. For t = 0.25 the
            // jitter is -0.25, so a 3.5 radius ball is drawn at scale 3.25.
            energyBallRadiusJitter = MathHelper.Lerp(-0.5f, 0.5f, (float)Game1.RandomNumber.NextDouble());

            // particle effects
            particleEffectTimer += gameTime.ElapsedGameTime.Milliseconds;
            // The threshold is 83 ms, from 1000 / 12 in integer arithmetic.
            if (particleEffectTimer >= 1000 / PARTICLES_PER_SEC)
            {
                // Any time past the threshold is thrown away, which is the source of the lower
                // effective rate worked out at particleEffectTimer.
                particleEffectTimer = 0;

                // Emits one particle at the left hand's current center. Random.Next has an
                // exclusive upper bound, so the second argument is 3, 4 or 5, the fourth is 32 to
                // 63, and the start angle is a whole number of degrees from 0 to 359 converted to
                // radians.
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(
                            leftHand.Center,
                            Game1.RandomNumber.Next(3, 6),
                            Vector3.Zero,
                            Game1.RandomNumber.Next(32, 64),
                            0.75f,
                            0.05f,
                            MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)),
                            MathHelper.ToRadians(2.0f),
                            1.01f,
                            4,
                            3);
                // Same parameters for the right hand, but with its own random draws, so the two
                // particles differ.
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(
                            rightHand.Center,
                            Game1.RandomNumber.Next(3, 6),
                            Vector3.Zero,
                            Game1.RandomNumber.Next(32, 64),
                            0.75f,
                            0.05f,
                            MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)),
                            MathHelper.ToRadians(2.0f),
                            1.01f,
                            4,
                            3);
            }

            // Hand centers for the particles are read before the base update runs.
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the model for each relevant EnergyBall attack sphere, then hands off to the base
        /// draw. Normal spheres are not drawn by this method.
        /// </summary>
        public override void Draw()
        {
            #region Draw Attacks

            // Walks every attack sphere of the player, whether or not it is currently active.
            foreach (CollisionSphere_Attack sphere in SphereCollection_AllAttacks)
            {
                // Spheres not flagged Relevant are skipped, so no ball is drawn outside an
                // attack's live frames.
                if (!sphere.Relevant)
                    continue;

                // Scale is applied before translation, so the model is scaled around its own
                // origin and then moved to the sphere center. For example, a 5.0 radius with 0.3
                // jitter draws at scale 5.3.
                if(sphere.SphereType == AttackSphereType.EnergyBall)
                    MIRIZO3DRenderHelper.DrawSRLModel_RimLight(energyBallModel, (Matrix.CreateScale(sphere.Radius + energyBallRadiusJitter) * Matrix.CreateTranslation(sphere.Center)), energyBallTexture);
            }

            #endregion

            // The base draw runs after the energy balls.
            base.Draw();
        }

        #endregion

        #region Heleper Methods

        /// <summary>
        /// Starts the given animation, advances it by the given ticks and poses the avatar with it
        /// </summary>
        private void LoadAndDrawAnimation(AnimationType animation, long ticks)
        {
            // Records the animation as current, rewinds it to zero, advances it by the given time
            // and copies its bone transforms for drawing. Rewinding first means the advance counts
            // from the start rather than from where the animation was left.
            currentAnimation = animation;
            customAnimations[(int)animation].CurrentPosition = TimeSpan.Zero;
            customAnimations[(int)animation].Update(new TimeSpan(ticks), false);
            currentBoneTransforms = customAnimations[(int)animation].BoneTransforms;
        }

        /// <summary>
        /// Adds a left attack to the player (both normal and energy ball)
        /// </summary>
        /// <param name="startFrame"></param>
        /// <param name="lifeSpanInFrames"></param>
        /// <param name="baseDamage"></param>
        /// <param name="knockback"></param>
        /// <param name="launchVector"></param>
        /// <param name="hitLagInFrames"></param>
        /// <param name="attackID"></param>
        private void addLeftAttack_SMALL(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Vector2 launchVector, int hitLagInFrames, String attackID)
        {
            //Normal Attack
            AddAttack(
                3.0f,
                new Vector3(0, 0, 0) * 0.01f,
                "ElbowLeft",
                startFrame,
                lifeSpanInFrames,
                (int)(baseDamage * 0.8f),
                knockback * 0.8f,
                launchVector,
                hitLagInFrames,
                attackID, AttackSphereType.Normal
                );

            //Energy Attack
            AddAttack(
                3.50f,
                new Vector3(0, -20, 0) * 0.01f,
                "PropLeft",
                startFrame,
                lifeSpanInFrames,
                baseDamage,
                knockback,
                launchVector,
                hitLagInFrames,
                attackID,
                AttackSphereType.EnergyBall
                );
        }

        /// <summary>
        /// Adds a left attack to the player (both normal and energy ball)
        /// </summary>
        /// <param name="startFrame"></param>
        /// <param name="lifeSpanInFrames"></param>
        /// <param name="baseDamage"></param>
        /// <param name="knockback"></param>
        /// <param name="launchVector"></param>
        /// <param name="hitLagInFrames"></param>
        /// <param name="attackID"></param>
        private void addLeftAttack_LARGE(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Vector2 launchVector, int hitLagInFrames, String attackID)
        {
            //Normal Attack
            AddAttack(
                3.0f,
                new Vector3(0, 0, 0) * 0.01f,
                "ElbowLeft",
                startFrame,
                lifeSpanInFrames,
                (int)(baseDamage * 0.8f),
                knockback * 0.8f,
                launchVector,
                hitLagInFrames,
                attackID, AttackSphereType.Normal
                );

            //Energy Attack
            AddAttack(
                5.0f,
                new Vector3(0, -25, 0) * 0.01f,
                "PropLeft",
                startFrame,
                lifeSpanInFrames,
                baseDamage,
                knockback,
                launchVector,
                hitLagInFrames,
                attackID,
                AttackSphereType.EnergyBall
                );
        }

        /// <summary>
        /// Adds a right attack to the player (both normal and energy ball)
        /// </summary>
        /// <param name="startFrame"></param>
        /// <param name="lifeSpanInFrames"></param>
        /// <param name="baseDamage"></param>
        /// <param name="knockback"></param>
        /// <param name="launchVector"></param>
        /// <param name="hitLagInFrames"></param>
        /// <param name="attackID"></param>
        private void addRightAttack_SMALL(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Vector2 launchVector, int hitLagInFrames, String attackID)
        {
            //Normal Attack
            AddAttack(
                3.0f,
                new Vector3(0, 0, 0) * 0.01f,
                "ElbowRight",
                startFrame,
                lifeSpanInFrames,
                (int)(baseDamage * 0.8f),
                knockback * 0.8f,
                launchVector,
                hitLagInFrames,
                attackID, AttackSphereType.Normal
                );

            //Energy Attack
            AddAttack(
                3.50f,
                new Vector3(0, -20, 0) * 0.01f,
                "PropRight",
                startFrame,
                lifeSpanInFrames,
                baseDamage,
                knockback,
                launchVector,
                hitLagInFrames,
                attackID,
                AttackSphereType.EnergyBall
                );
        }

        /// <summary>
        /// Adds a right attack to the player (both normal and energy ball)
        /// </summary>
        /// <param name="startFrame"></param>
        /// <param name="lifeSpanInFrames"></param>
        /// <param name="baseDamage"></param>
        /// <param name="knockback"></param>
        /// <param name="launchVector"></param>
        /// <param name="hitLagInFrames"></param>
        /// <param name="attackID"></param>
        private void addRightAttack_LARGE(int startFrame, int lifeSpanInFrames, int baseDamage, float knockback, Vector2 launchVector, int hitLagInFrames, String attackID)
        {
            //Normal Attack
            AddAttack(
                3.0f,
                new Vector3(0, 0, 0) * 0.01f,
                "ElbowRight",
                startFrame,
                lifeSpanInFrames,
                (int)(baseDamage * 0.8f),
                knockback * 0.8f,
                launchVector,
                hitLagInFrames,
                attackID, AttackSphereType.Normal
                );

            //Energy Attack
            AddAttack(
                5.0f,
                new Vector3(0, -25, 0) * 0.01f,
                "PropRight",
                startFrame,
                lifeSpanInFrames,
                baseDamage,
                knockback,
                launchVector,
                hitLagInFrames,
                attackID,
                AttackSphereType.EnergyBall
                );
        }

        #endregion

        #region Attacks

        /// <summary>
        /// Chains jabs. While Jab or Jab2 is playing and its position is strictly between 133.33
        /// and 400 ms, the next jab starts. During those two jabs but outside the window, nothing
        /// happens. In any other animation, including Jab3, the chain restarts with JabOne. For
        /// example, a press at 200 ms into Jab starts JabTwo, while a press at 450 ms is ignored.
        /// </summary>
        protected override void attack_genericJab()
        {
            // Jab3 is not checked here, so pressing during it falls through to the else branch and
            // starts a new JabOne.
            if (currentAnimation == AnimationType.Attack_Jab || currentAnimation == AnimationType.Attack_Jab2)
            {
                // Both bounds are exclusive, so positions of exactly 133.33 or 400 ms do not
                // chain.
                if (customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds > 133.33333333333334 &&
                customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds < 400.0)
                {
                    // Jab leads to JabTwo, and Jab2 leads to JabThree.
                    if (currentAnimation == AnimationType.Attack_Jab)
                        this.attack_JabTwo();

                    else
                        this.attack_JabThree();
                }
            }

            else
                this.attack_JabOne();
        }

        /// <summary>
        /// The left small helper adds an elbow Normal sphere of radius 3.0 with damage (int)(base *
        /// 0.8) and knockback * 0.8, plus an EnergyBall sphere of radius 3.5 placed 0.20 below
        /// PropLeft at full strength. Both start at the same frame and last as long.
        /// </summary>
        protected override void attack_JabOne()
        {
            base.attack_JabOne();

            // With base damage 1, the elbow sphere's damage is (int)0.8 = 0 and its knockback is
            // 0.56, while the energy ball does 1 damage with 0.7 knockback.
            addLeftAttack_SMALL(
                2,
                8,
                1,
                0.7f,
                new Vector2(1, 1),
                0,
                "JabOne"
                );
        }

        /// <summary>
        /// Uses the right small helper, which mirrors the left one on ElbowRight and PropRight.
        /// </summary>
        protected override void attack_JabTwo()
        {
            base.attack_JabTwo();

            // Base damage 2 gives the elbow (int)1.6 = 1 damage, and the energy ball does 2.
            addRightAttack_SMALL(
                3,
                8,
                2,
                0.6f,
                new Vector2(1, 0.8f),
                0,
                "JabTwo"
                );
        }

        /// <summary>
        /// Same shape as JabOne but on the right hand, with slightly lower knockback and a flatter
        /// launch vector.
        /// </summary>
        protected override void attack_JabThree()
        {
            base.attack_JabThree();

            addRightAttack_SMALL(
                2,
                8,
                1,
                0.6f,
                new Vector2(1, 1),
                0,
                "JabThree"
                );
        }

        /// <summary>
        /// Adds a 20% boost to horizontal velocity, then three left hits at frames 5, 12 and 19.
        /// The multiply runs after base.attack_Dash, so it scales whatever X velocity exists when
        /// the base method returns.
        /// </summary>
        protected override void attack_Dash()
        {
            base.attack_Dash();

            velocity.X *= 1.20f;

            // The first two hits last 4 frames each and have separate IDs, DashA1 and DashA2.
            addLeftAttack_SMALL(
                5,
                4,
                2,
                0.5f,
                new Vector2(1, 0.75f),
                1,
                "DashA1"
                );
            addLeftAttack_SMALL(
                12,
                4,
                2,
                0.6f,
                new Vector2(1, 0.75f),
                1,
                "DashA2"
                );
            // The final hit does the most: base damage 4 (elbow 3), knockback 1.25 and hit lag 2.
            addLeftAttack_SMALL(
                19,
                5,
                4,
                1.25f,
                new Vector2(1.0f, 1),
                2,
                "DashA3"
                );
        }

        /// <summary>
        /// Two left hits at frames 3 and 9. The second has more knockback and a launch vector
        /// tilted further upward.
        /// </summary>
        protected override void attack_FTilt()
        {
            base.attack_FTilt();

            addLeftAttack_SMALL(
                3,
                4,
                4,
                0.9f,
                new Vector2(1, 1),
                1,
                "FTilt1"
                );
            addLeftAttack_SMALL(
                9,
                4,
                4,
                1.4f,
                new Vector2(0.8f, 1),
                2,
                "FTilt2"
                );
        }

        /// <summary>
        /// One left hit lasting 8 frames with base damage 7 (elbow 5) and a low launch angle of (1,
        /// 0.5).
        /// </summary>
        protected override void attack_DTilt()
        {
            base.attack_DTilt();

            addLeftAttack_SMALL(
                4,
                8,
                7,
                0.9f,
                new Vector2(1, 0.5f),
                1,
                "DTilt"
                );
        }

        /// <summary>
        /// Four right hits, four frames apart, starting at frames 3, 7, 11 and 15. The launch x
        /// flips between +0.25 and -0.25, and damage and knockback rise with each hit.
        /// </summary>
        protected override void attack_UTilt()
        {
            base.attack_UTilt();

            addRightAttack_SMALL(
                3,
                3,
                1,
                0.3f,
                new Vector2(0.25f, 1),
                1,
                "UTilt1"
                );

            addRightAttack_SMALL(
                7,
                3,
                1,
                0.5f,
                new Vector2(-0.25f, 1),
                1,
                "UTilt2"
                );

            addRightAttack_SMALL(
                11,
                3,
                2,
                0.8f,
                new Vector2(0.25f, 1),
                1,
                "UTilt3"
                );

            // The last hit launches with a y of 2 and has the longest hit lag of the series.
            addRightAttack_SMALL(
                15,
                4,
                3,
                1.25f,
                new Vector2(-0.25f, 2),
                2,
                "UTilt4"
                );
        }

        /// <summary>
        /// Large right hit starting at frame 21. Its energy ball has radius 5.0, placed 0.25 below
        /// PropRight. Damage is 12, and the elbow gets (int)9.6 = 9.
        /// </summary>
        protected override void attack_FSmash()
        {
            base.attack_FSmash();

            addRightAttack_LARGE(
                21,
                8,
                12,
                2f,
                new Vector2(1, 0.65f),
                3,
                "FSmash"
                );
        }

        /// <summary>
        /// Large left hit starting at frame 19, with base damage 16 (elbow 12) and knockback 2.75,
        /// the highest of the smash attacks here.
        /// </summary>
        protected override void attack_DSmash()
        {
            base.attack_DSmash();

            addLeftAttack_LARGE(
                19,
                8,
                16,
                2.75f,
                new Vector2(1f, 1),
                2,
                "DSmash"
                );
        }

        /// <summary>
        /// Adds a Root sphere of radius 4.5 and a large right pair, all starting at frame 17 and
        /// sharing the ID USmash.
        /// </summary>
        protected override void attack_USmash()
        {
            base.attack_USmash();

            // Damage for this attack is 10 on the Root sphere, 12 on the right elbow ((int)(15 *
            // 0.8)) and 15 on the energy ball.
            AddAttack(
                4.5f,
                new Vector3(0, 2, 0) * 0.01f,
                "Root",
                17,
                8,
                10,
                0.75f,
                new Vector2(-0.5f, 2),
                2,
                "USmash",
                AttackSphereType.Normal
                );

            addRightAttack_LARGE(
                17,
                8,
                15,
                2.5f,
                new Vector2(-0.15f, 1),
                2,
                "USmash"
                );
        }

        /// <summary>
        /// Five spheres all start at frame 3 and last 8 frames under the ID NAir: a Root sphere of
        /// radius 4.0, then elbow and energy ball pairs on both hands.
        /// </summary>
        protected override void attack_NAir()
        {
            base.attack_NAir();

            AddAttack(
                4.0f,
                new Vector3(0, 2, 0) * 0.01f,
                "Root",
                3,
                8,
                5,
                1,
                new Vector2(-0.5f, 2),
                2,
                "NAir",
                AttackSphereType.Normal
                );

            // The left pair launches toward +x and the right pair toward -x, so targets are pushed
            // away from whichever hand hits them. Elbow damage is 8, and the energy balls do 10.
            addLeftAttack_LARGE(
                3,
                8,
                10,
                1.5f,
                new Vector2(1, 0.8f),
                2,
                "NAir"
                );

            addRightAttack_LARGE(
                3,
                8,
                10,
                1.5f,
                new Vector2(-1, 0.8f),
                2,
                "NAir"
                );
        }

        /// <summary>
        /// Two left hits at frames 2 and 10. The second has nearly double the knockback and a hit
        /// lag of 3.
        /// </summary>
        protected override void attack_FAir()
        {
            base.attack_FAir();

            addLeftAttack_SMALL(
                2,
                4,
                4,
                0.9f,
                new Vector2(1, 1),
                1,
                "FAir1"
                );

            addLeftAttack_SMALL(
                10,
                5,
                5,
                1.75f,
                new Vector2(1, 1),
                3,
                "FAir2"
                );
        }

        /// <summary>
        /// Four Normal spheres with no energy balls, all starting at frame 14 for 5 frames under
        /// the ID DAir. The knee spheres launch upward with knockback 0.75. The toe spheres launch
        /// downward (y = -1) with knockback 1.5 and hit lag 4.
        /// </summary>
        protected override void attack_DAir()
        {
            base.attack_DAir();

            AddAttack(
                2.50f,
                new Vector3(0, 0, 0) * 0.01f,
                "KneeLeft",
                14,
                5,
                10,
                0.75f,
                new Vector2(0.50f, 1),
                1,
                "DAir",
                AttackSphereType.Normal
                );

            AddAttack(
                2.50f,
                new Vector3(0, 0, 0) * 0.01f,
                "KneeRight",
                14,
                5,
                10,
                0.75f,
                new Vector2(-0.50f, 1),
                1,
                "DAir",
                AttackSphereType.Normal
                );

            // The toe spheres sit 0.02 above their bones and use a launch vector with y = -1.
            AddAttack(
                2.50f,
                new Vector3(0, 2, 0) * 0.01f,
                "ToeLeft",
                14,
                5,
                10,
                1.50f,
                new Vector2(0.50f, -1),
                4,
                "DAir",
                AttackSphereType.Normal
                );

            AddAttack(
                2.50f,
                new Vector3(0, 2, 0) * 0.01f,
                "ToeRight",
                14,
                5,
                10,
                1.50f,
                new Vector2(-0.50f, -1),
                4,
                "DAir",
                AttackSphereType.Normal
                );
        }

        /// <summary>
        /// Single right hit with launch x = -1, sending the target toward negative x, and a hit lag
        /// of 4.
        /// </summary>
        protected override void attack_BAir()
        {
            base.attack_BAir();

            addRightAttack_SMALL(
                7,
                8,
                9,
                2.2f,
                new Vector2(-1, 0.75f),
                4,
                "BAir"
                );
        }

        /// <summary>
        /// Two right hits at frames 7 and 14, then a minimum on upward speed.
        /// </summary>
        protected override void attack_UAir()
        {
            base.attack_UAir();

            addRightAttack_SMALL(
                7,
                5,
                4,
                1f,
                new Vector2(0.25f, 1),
                1,
                "UAir1"
                );

            addRightAttack_SMALL(
                14,
                6,
                4,
                1.5f,
                new Vector2(-0.25f, 1),
                2,
                "UAir2"
                );

            // Raises vertical velocity to at least 1.85 * 0.55 = 1.0175. A character falling at
            // -0.8 is set to 1.0175, while one already rising at 1.5 keeps 1.5.
            if (velocity.Y < JUMP_POWER * 0.55f)
                velocity.Y = JUMP_POWER * 0.55f;
        }

        /// <summary>
        /// Queues four actions named energyBlast after the base taunt, at delays 32, 38, 44 and 50,
        /// six apart, each with a null argument.
        /// </summary>
        protected override void taunt()
        {
            base.taunt();

            AddDelayedAction(32, "energyBlast", null);
            AddDelayedAction(38, "energyBlast", null);
            AddDelayedAction(44, "energyBlast", null);
            AddDelayedAction(50, "energyBlast", null);
        }

        #endregion


        #region Menu Avatar Methods

        /// <summary>
        /// Menu version of Update. It uses the same shared timer and threshold, but the second
        /// particle argument is drawn from 5 to 9, and energyBallRadiusJitter is not changed.
        /// </summary>
        public override void MenuUpdate(Matrix nonScaledTransforms, Camera3D camera, int animation, GameTime gameTime)
        {
            // particle effects
            particleEffectTimer += gameTime.ElapsedGameTime.Milliseconds;
            // Same 83 ms threshold as Update. Because the timer is shared, time gathered in one
            // method counts toward the other's next burst.
            if (particleEffectTimer >= 1000 / PARTICLES_PER_SEC)
            {
                // The leftover time is dropped here too.
                particleEffectTimer = 0;

                // Same call as in Update except Random.Next(5, 10), which yields 5 to 9.
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(
                            leftHand.Center,
                            Game1.RandomNumber.Next(5, 10),
                            Vector3.Zero,
                            Game1.RandomNumber.Next(32, 64),
                            0.75f,
                            0.05f,
                            MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)),
                            MathHelper.ToRadians(2.0f),
                            1.01f,
                            4,
                            3);
                // Right-hand particle with independent random values.
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(
                            rightHand.Center,
                            Game1.RandomNumber.Next(5, 10),
                            Vector3.Zero,
                            Game1.RandomNumber.Next(32, 64),
                            0.75f,
                            0.05f,
                            MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)),
                            MathHelper.ToRadians(2.0f),
                            1.01f,
                            4,
                            3);
            }

            // The base menu update runs after particles are emitted from the current hand centers.
            base.MenuUpdate(nonScaledTransforms, camera, animation, gameTime);
        }

        #endregion
    }
}
