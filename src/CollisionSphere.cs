/*
 * Keeps collision spheres attached to skeleton bones. Each frame an Update overload turns a
 * sphere's bone-local offset into a world-space center, using the bone's world transform. It finds
 * that bone either by name in the skinning data or through a fixed name-to-index table. Overlap is
 * a center-distance test against the sum of the radii, and OnCollision is the hook a caller runs
 * after a positive test. The attack subclass adds a timeline authored in frames: a start delay, a
 * one-time sound and rumble, a countdown of its lifespan, then death, and its hits on player
 * spheres go to the struck player's TakeDamage.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using SkinnedModel;
#endregion

namespace Avatar_Rumble_2
{
    /// <summary>
    /// Base sphere; subclasses override Update, Draw and OnCollision while reusing the
    /// bone-following logic and distance test below.
    /// </summary>
    public abstract class CollisionSphere
    {
        /// <summary>
        /// Player the sphere belongs to; may be null, which the attack subclass checks before
        /// playing sound or rumble and before dealing damage.
        /// </summary>
        protected Player owner;
        /// <summary>
        /// Set true by SetParameters; cleared when the named bone is missing or, in the attack
        /// subclass, when its time runs out or it loses a clash.
        /// </summary>
        protected bool alive = false;
        protected Vector3 center = Vector3.Zero;
        protected string boneName = "";
        protected float radius = 1.0f;
        /// <summary>
        /// Position in the bone's local space; each Update transforms it by the bone's world matrix
        /// to produce center.
        /// </summary>
        protected Vector3 offset = Vector3.Zero;
        protected Color debugColor = Color.Black;

        #region Accessors & Mutators
        public bool Alive
        {
            get
            {
                return alive;
            }
        }

        public Vector3 Center
        {
            get
            {
                return center;
            }
        }

        public Player Owner
        {
            get
            {
                return owner;
            }
        }

        public string BoneName
        {
            get
            {
                return boneName;
            }
        }

        public float Radius
        {
            get
            {
                return radius;
            }
        }

        public Vector3 Offset
        {
            get
            {
                return offset;
            }
        }

        public Color DebugColor
        {
            get
            {
                return debugColor;
            }
        }
        #endregion

        /// <summary>
        /// All setup goes through SetParameters, so an existing sphere can be re-armed later by
        /// calling it again.
        /// </summary>
        public CollisionSphere(float radius, Vector3 offset, string boneName, Player owner)
        {
            SetParameters(radius, offset, boneName, owner);
        }

        /// <summary>
        /// Marks the sphere alive and stores its shape and bone; center becomes a real position
        /// only after the next Update.
        /// </summary>
        public void SetParameters(float radius, Vector3 offset, string boneName, Player owner)
        {
            alive = true;
            this.radius = radius;
            this.offset = offset;
            this.boneName = boneName;
            this.owner = owner;
            center = new Vector3(-1000000000.0f);
        }

        /// <summary>
        /// A bone name missing from BoneIndices kills the sphere and leaves center unchanged. The
        /// BoundingSphere transform carries the offset into world space, but only its center is
        /// kept, so Radius stays in unscaled units even if the bone matrix scales.
        /// </summary>
        public virtual void Update(Matrix[] worldTransforms, SkinningData skinningData, GameTime gameTime)
        {
            if (!skinningData.BoneIndices.ContainsKey(BoneName))
            {
                alive = false;
                return;
            }

            center = Offset;
            // worldTransforms must be indexed the same way as BoneIndices, or the sphere follows
            // the wrong bone.
            int boneIndex = skinningData.BoneIndices[BoneName];
            BoundingSphere result = new BoundingSphere(center, Radius);
            result = result.Transform(worldTransforms[boneIndex]);
            center = result.Center;
        }

        /// <summary>
        /// Produces the same kind of result as the other overload, but maps names through a fixed
        /// table, so it never kills the sphere. The list must hold at least as many matrices as the
        /// largest index below.
        /// </summary>
        public virtual void Update(List<Matrix> worldTransforms, GameTime gameTime)
        {
            center = Offset;
            int boneIndex = 0;
            switch (BoneName)
            {
                case "Root": boneIndex = 0; break;
                case "Head": boneIndex = 19; break;
                case "Neck": boneIndex = 14; break;
                case "CollarLeft": boneIndex = 12; break;
                case "CollarRight": boneIndex = 16; break;
                case "ShoulderLeft": boneIndex = 20; break;
                case "ShoulderRight": boneIndex = 22; break;
                case "ElbowLeft": boneIndex = 25; break;
                case "ElbowRight": boneIndex = 28; break;
                case "WristLeft": boneIndex = 33; break;
                case "WristRight": boneIndex = 36; break;
                case "PropLeft": boneIndex = 41; break;
                case "PropRight": boneIndex = 48; break;
                case "BackUpper": boneIndex = 5; break;
                case "BackLower": boneIndex = 1; break;
                case "HipLeft": boneIndex = 2; break;
                case "HipRight": boneIndex = 3; break;
                case "KneeLeft": boneIndex = 6; break;
                case "KneeRight": boneIndex = 8; break;
                case "AnkleLeft": boneIndex = 11; break;
                case "AnkleRight": boneIndex = 15; break;
                case "ToeLeft": boneIndex = 21; break;
                case "ToeRight": boneIndex = 23; break;
                case "SpecialLeft": boneIndex = 42; break;
                case "SpecialRight": boneIndex = 49; break;
                // Unrecognised names use the same index as Root, so an unknown bone name tracks
                // the root instead of failing.
                default: boneIndex = 0; break;
            }

            BoundingSphere result = new BoundingSphere(center, Radius);
            result = result.Transform(worldTransforms[boneIndex]);
            center = result.Center;
        }

        public virtual void Draw()
        {
            // The debug model is scaled by Radius on every axis, placed at Center and tinted with
            // DebugColor.
            MIRIZO3DRenderHelper.DrawCollisionModel(Game1.SphereModel, Center, new Vector3(Radius), DebugColor);
        }

        /// <summary>
        /// The comparison is strict, so spheres that only touch do not collide: radii 1 and 2 with
        /// centers exactly 3 apart give 3 &lt; 3, which is false. Neither sphere's Alive flag is
        /// checked here.
        /// </summary>
        public virtual bool CollidesWith(CollisionSphere other)
        {
            if ((Center - other.Center).Length() < other.Radius + Radius)
                return true;
            return false;
        }

        /// <summary>
        /// No reaction by default; subclasses decide what a hit means.
        /// </summary>
        public virtual void OnCollision(CollisionSphere other)
        {
            return;
        }
    }

    /// <summary>
    /// Attack hitbox whose timing is authored in frames at 60 per second and tracked in
    /// milliseconds.
    /// </summary>
    public class CollisionSphere_Attack : CollisionSphere
    {
        /// <summary>
        /// One frame is 1000 / 60 ≈ 16.67 ms; every frame count passed to SetParameters_Attack is
        /// converted with it.
        /// </summary>
        private const float FPS = 60.0f;

        /// <summary>
        /// Milliseconds left before the sphere activates; while this is above zero the sphere is
        /// not Relevant.
        /// </summary>
        private float delay = 0.0f;
        /// <summary>
        /// Milliseconds of active time remaining once the delay has run out.
        /// </summary>
        protected float lifeSpan = 0.0f;
        protected int damage = 0;
        protected float knockback = 0.0f;
        protected float hitLag = 0.0f;
        protected string attackID = "";
        protected Vector2 launchVector = Vector2.Zero;
        private AttackSphereType sphereType = AttackSphereType.Normal;
        /// <summary>
        /// Makes the swing sound and rumble fire once per activation rather than every frame.
        /// </summary>
        private bool playedSoundAndRumble = false;

        #region Accessors & Mutators
        public float LifeSpan
        {
            get
            {
                return lifeSpan;
            }
        }

        public int Damage
        {
            get
            {
                return damage;
            }
        }

        public float Knockback
        {
            get
            {
                return knockback;
            }
        }

        public float HitLag
        {
            get
            {
                return hitLag;
            }
        }

        public string AttackID
        {
            get
            {
                return attackID;
            }
        }

        public Vector2 LaunchVector
        {
            get
            {
                return launchVector;
            }
        }

        public AttackSphereType SphereType
        {
            get
            {
                return sphereType;
            }
        }

        /// <summary>
        /// True only for a live sphere whose start delay has finished; Draw uses this to hide
        /// pending or spent spheres.
        /// </summary>
        public bool Relevant
        {
            get
            {
                if (!alive || delay > 0.0f)
                    return false;

                return true;
            }
        }
        #endregion

        /// <summary>
        /// The base constructor first runs with the raw radius. SetParameters_Attack then re-arms
        /// the sphere with default attack values: no delay, 5 frames of life (≈83 ms), 1 damage,
        /// knockback 1.0 and a launch vector normalized to about (0.707, 0.707).
        /// </summary>
        public CollisionSphere_Attack(float radius, Vector3 offset, string boneName, Player owner)
            : base(radius, offset, boneName, owner)
        {
            debugColor = Color.Red;

            SetParameters_Attack(radius, offset, boneName, owner, 0, 5, 1, 1.0f, Vector2.One, 0, "newSphere", AttackSphereType.Normal);
        }

        /// <summary>
        /// Ends the attack at once: Relevant turns false and the next activation may play its sound
        /// again.
        /// </summary>
        public void Reset()
        {
            alive = false;
            lifeSpan = 0.0f;
            playedSoundAndRumble = false;
        }

        /// <summary>
        /// Converts frame counts to milliseconds and applies fixed scaling before delegating to
        /// SetParameters. For example, startFrame 6 gives a delay of 100 ms, and lifeSpanInFrames 3
        /// gives 50 ms.
        /// </summary>
        public void SetParameters_Attack(float radius, Vector3 offset, string boneName, Player owner,
            int startFrame, int lifeSpanInFrames, int damage, float knockback, Vector2 launchVector, int hitLagFrames,
            string attackID, AttackSphereType sphereType)
        {
            //convert frame count to miliseconds
            //60 frames == 100% of 1 second == 1000 milliseconds
            delay = (1000 / FPS) * startFrame;
            lifeSpan = (1000 / FPS) * lifeSpanInFrames;
            this.damage = damage;
            // The 1.35 factor is applied before playSoundAndRumble reads Knockback, so its
            // thresholds compare scaled values. An authored 1.0 becomes 1.35, which lands in the
            // "swoosh_low" sound band and the second rumble band.
            this.knockback = knockback * 1.35f;
            this.launchVector = MIRIZOUtility.SafeNormalizeVector2(launchVector);
            hitLag = (1000 / FPS) * hitLagFrames;
            // The owner's controller number is prefixed to keep IDs from different players
            // distinct; PlayerIndex.Two gives "1" + attackID. With no owner, the previous attackID
            // is kept.
            if (owner != null)
                this.attackID = ((int)owner.ControllingPlayer).ToString() + attackID;
            this.sphereType = sphereType;

            // Scaling the argument rather than the field means repeated calls do not compound the
            // growth: a radius of 5 becomes 6 every time.
            radius *= 1.2f;

            SetParameters(radius, offset, boneName, owner);
        }

        /// <summary>
        /// While the delay runs, the center is computed only on the frame the delay expires. The
        /// sphere is therefore positioned before it first becomes Relevant, and the sound and
        /// rumble wait until the following frame.
        /// </summary>
        public override void Update(Matrix[] worldTransforms, SkinningData skinningData, GameTime gameTime)
        {
            if (delay > 0.0f)
            {
                // ElapsedGameTime.Milliseconds is the whole-millisecond component of the frame
                // time, so fractions of a millisecond are dropped from each step.
                delay -= gameTime.ElapsedGameTime.Milliseconds;
                if (delay <= 0.0f)
                {
                    delay = 0.0f;
                    base.Update(worldTransforms, skinningData, gameTime);
                }
            }
            else
            {
                if (!playedSoundAndRumble)
                    playSoundAndRumble();

                // The lifespan may go below zero by part of a frame; the sphere stays alive for
                // that frame and is reset on the next one.
                if (lifeSpan > 0.0f)
                    lifeSpan -= gameTime.ElapsedGameTime.Milliseconds;
                else
                {
                    // Reset clears alive and the sound flag. base.Update below still runs, but it
                    // can only clear alive, never set it again.
                    Reset();
                }



                base.Update(worldTransforms, skinningData, gameTime);
            }
        }

        /// <summary>
        /// Follows the same timeline as the other overload, except that expiry marks the sphere
        /// dead directly instead of calling Reset, so the sound flag stays set.
        /// </summary>
        public override void Update(List<Matrix> worldTransforms, GameTime gameTime)
        {
            if (delay > 0f)
            {
                delay -= gameTime.ElapsedGameTime.Milliseconds;
                if (delay <= 0f)
                {
                    delay = 0f;
                    base.Update(worldTransforms, gameTime);
                }
            }
            else
            {
                if (!playedSoundAndRumble)
                    playSoundAndRumble();

                if (lifeSpan > 0.0f)
                    lifeSpan -= gameTime.ElapsedGameTime.Milliseconds;
                else
                {
                    lifeSpan = 0.0f;
                    alive = false;
                }
                base.Update(worldTransforms, gameTime);
            }
        }

        public override void Draw()
        {
            if (Relevant)
                base.Draw();
        }

        /// <summary>
        /// Against another attack, this sphere is cancelled only by strictly higher damage, so
        /// equal damage leaves both alive when each side's OnCollision runs. A hit on a player
        /// sphere passes both spheres to the owning player's TakeDamage; any other sphere type is
        /// ignored.
        /// </summary>
        public override void OnCollision(CollisionSphere other)
        {
            if (other is CollisionSphere_Attack)
            {
                if (((CollisionSphere_Attack)other).Damage > Damage)
                    alive = false;
                return;
            }
            if (other is CollisionSphere_Player)
            {
                if (other.Owner != null)
                    other.Owner.TakeDamage((CollisionSphere_Player)other, this);
            }
        }

        /// <summary>
        /// Chooses a sound by sphere type and knockback band, then rumbles the owner's controller
        /// at a strength also chosen by knockback.
        /// </summary>
        private void playSoundAndRumble()
        {
            // Without an owner nothing plays and the flag stays false, so this is tried again on
            // every later active frame.
            if (Owner == null) return;
            switch (SphereType)
            {
                case AttackSphereType.Normal:
                    if (Knockback <= 0.7f)
                        MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_hi");
                    else if (Knockback <= 1.2f)
                        MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_med");
                    else if (Knockback <= 1.5f)
                        MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_low");
                    else if (Knockback <= 2.4f)
                        MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_veryLow");
                    else
                        MIRIZOAudioEngine.GetInstance().PlaySound("swwosh_ultraLow");

                    break;
                case AttackSphereType.EnergyBall:
                    // Next(0, 4) returns 0 to 3, so each of the four blast sounds has an equal
                    // chance.
                    int num = Game1.RandomNumber.Next(0, 4);
                    if (num == 0)
                        MIRIZOAudioEngine.GetInstance().PlaySound("energyBlast");
                    else if (num == 1)
                        MIRIZOAudioEngine.GetInstance().PlaySound("energyBlast_2");
                    else if (num == 2)
                        MIRIZOAudioEngine.GetInstance().PlaySound("energyBlast_3");
                    else
                        MIRIZOAudioEngine.GetInstance().PlaySound("energyBlast_4");

                    break;
            }

            // The knockback bands for rumble differ from the sound bands above; sphere types with
            // no sound case still rumble here.
            Vector2 vibrationData = Vector2.Zero;
            if (Knockback <= 0.9f)
                vibrationData = new Vector2(.05f, .25f);
            else if (Knockback <= 1.4f)
                vibrationData = new Vector2(.2f, .35f);
            else if (Knockback <= 2.0f)
                vibrationData = new Vector2(.4f, .5f);
            else
                vibrationData = new Vector2(.6f, .7f);
            MIRIZORumbleEngine.GetInstance().RumbleController(Owner.ControllingPlayer, 100, .85f, vibrationData);

            playedSoundAndRumble = true;
        }
    }
}
