/*
 * Runs one fighter character: each Update either counts down hit lag, parks the character
 * off-stage until a respawn timer runs out, or reads the gamepad, advances animation and the
 * bone-attached collision spheres, fires queued delayed actions and checks the arena blast lines
 * before the Entity3D base moves it. currentAnimation acts as the central state machine: the
 * control code gates every action on it, and every switch made through playAnimation wipes pending
 * attack spheres and delayed actions. Hits arrive through TakeDamage or TakeEnvironmentalDamage,
 * which drop repeat hits by attack ID, replace velocity with knockback and apply hit lag. When die
 * runs, it credits the kill to the player recorded in lastDamagedBy. Subclasses supply
 * per-character stats, attack spheres and timed effects by overriding the virtual attack and
 * behavior methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using SkinnedModel;


namespace Avatar_Rumble_2 {
    public abstract class Player : Entity3D {

        #region fields

        #region hud info

        protected Texture2D hudTexture;
        /// <summary>
        /// Current gamepad state, refreshed only inside controlPlayer; pgps holds the state from
        /// the previous controlPlayer call, and comparing the two turns held buttons into
        /// single-frame presses.
        /// </summary>
        protected GamePadState gps;
        protected GamePadState pgps;
        protected Texture2D playerIcons;
        protected SpriteFont hudFont;

        #endregion

        #region debug settings

        /// <summary>
        /// Debug switches read in Draw: when set, the hurt spheres, the attack spheres or the
        /// collision box are drawn over the model.
        /// </summary>
        protected bool DEBUG_DRAW_HITBOX = false;
        protected bool DEBUG_DRAW_COLLISION_SPHERES = false;
        protected bool DEBUG_DRAW_ATTACK_SPHERES = false;

        #endregion

        #region important player behavior fields

        /// <summary>
        /// Selects which gamepad is read and also indexes the HUD slot, the icon row, the spawn
        /// location, the kill credit stored in lastDamagedBy and the staggered start delay in
        /// PrepareForMatch, with PlayerIndex.One counting as 0.
        /// </summary>
        protected PlayerIndex controllingPlayer = PlayerIndex.One;

        // all things related to player facing:
        protected bool facingRight = true;
        /// <summary>
        /// Model yaw in radians; -90 degrees matches the initial facingRight of true, and
        /// uniquePlayerBehaviour rewrites it from facingRight every frame.
        /// </summary>
        private float rotationY = MathHelper.ToRadians(-90);

        // fields for performing special actions:
        private bool previousOnGround = false;
        /// <summary>
        /// Remaining jumps; restored to MAX_JUMPS whenever Update finds the player grounded,
        /// decremented by jump, and raised to at least 1 by any damage so a launched player can
        /// still jump.
        /// </summary>
        private int jumpsLeft = 0;

        #endregion

        #region physical characteristics

        /// <summary>
        /// Per-character tuning that subclasses may change; Initialize copies HEIGHT, WIDTH and
        /// WEIGHT into dimensions and weight, so edits made after Initialize do not resize the
        /// collision box. WIDTH is used for both X and Z.
        /// </summary>
        protected float HEIGHT = 16;
        protected float WIDTH = 16;
        protected float WEIGHT = 0.5f;

        /// <summary>
        /// Horizontal speed caps compared against velocity.X in controlPlayer: walking stops at
        /// WALK_SPEED, running at RUN_SPEED and airborne steering at AIR_SPEED. MAX_FALL_SPEED caps
        /// downward velocity in Update and is also the fast-fall speed.
        /// </summary>
        protected float WALK_SPEED = 0.5f;
        protected float RUN_SPEED = 1.5f;
        protected float AIR_SPEED = 1.5f;
        protected float MAX_FALL_SPEED = 1.75f;

        /// <summary>
        /// Acceleration values are added to velocity.X on each controlled frame, while the DEACCEL
        /// values are multipliers applied each frame when the stick is idle or an action locks
        /// movement; with 0.9, a velocity of 1.5 becomes 1.35, then 1.215. JUMP_POWER replaces
        /// velocity.Y on each jump.
        /// </summary>
        protected float ACCEL_SPEED_GROUND = 0.5f;
        protected float DEACCEL_SPEED_GROUND = 0.9f;
        protected float ACCEL_SPEED_AIR = 0.32f;
        protected float DEACCEL_SPEED_AIR = 0.95f;
        protected float JUMP_POWER = 2.0f;

        /// <summary>
        /// Jumps allowed before touching ground again; leaving the ground without jumping costs one
        /// of them (see Update).
        /// </summary>
        protected int MAX_JUMPS = 2;

        #endregion

        #region stats and HUD info

        // stats vars:
        private int health = 100;
        /// <summary>
        /// Lives left; decremented by die, and reaching 0 clears alive instead of scheduling a
        /// respawn.
        /// </summary>
        private int lives = 3;
        /// <summary>
        /// Registry of recently taken attack IDs with remaining lifetimes in milliseconds, used to
        /// stop one attack from hitting this player more than once; entries with a negative
        /// LifeSpan are free for reuse.
        /// </summary>
        private List<attackInfo> attackInfoList = new List<attackInfo>();

        // to indicate a "freeze" state in which objects continue to update,
        // but do not move until counter is back to zero
        private float hitLagTimer = 0;

        /// <summary>
        /// Count of kills credited to this player by other players' die calls through AddToScore;
        /// PrepareForMatch resets it.
        /// </summary>
        private int score = 0;

        #endregion

        #region attack cooldown

        /// <summary>
        /// PlayerIndex value, as an int, of the last player whose attack hit this one, or -1 for
        /// none; it expires after LAST_DAMAGED_BY_DURATION milliseconds, and die gives that player
        /// a point if it is still set.
        /// </summary>
        private int lastDamagedBy = -1;
        private int lastDamagedByTimer = 0;

        #endregion

        #region Animation variables

        /// <summary>
        /// Drives the skinned model's bones; built in loadAnimationContent from the model's
        /// SkinningData and advanced in updateAnimations.
        /// </summary>
        public AnimationPlayer AnimationPlayer;
        private SkinningData skinningData;

        /// <summary>
        /// Current state of the animation state machine; nearly every control, collision and
        /// invincibility decision branches on it, and changing it through playAnimation keeps the
        /// clip, the attack spheres and the delayed actions in step.
        /// </summary>
        protected AnimationType currentAnimation = AnimationType.Idle;

        /// <summary>
        /// Hurt spheres are filled by subclasses; attack spheres form a reusable pool that
        /// populateCollisionSpheres preloads with 15 entries and AddAttack grows only when none is
        /// free.
        /// </summary>
        protected List<CollisionSphere_Player> sphereCollection_Player = new List<CollisionSphere_Player>();
        protected List<CollisionSphere_Attack> sphereCollection_Attack = new List<CollisionSphere_Attack>();

        #endregion

        #region misc behavior vars

        /// <summary>
        /// Milliseconds during which semi-solid platforms are ignored after a downward flick on the
        /// ground; counted down in controlPlayer.
        /// </summary>
        private int fallThroughTimer = 0;

        /// <summary>
        /// Milliseconds accumulated since the last invincibility sparkle particle.
        /// </summary>
        private int invincibilitySparkleTimer = 0;

        /// <summary>
        /// Pool of timed sound and velocity effects; an entry is free when its DelayTime is
        /// negative.
        /// </summary>
        private List<delayedAction> delayedActionsList = new List<delayedAction>();

        #endregion

        #region respawn behavior vars

        /// <summary>
        /// While respawnDelayTimer is positive, Update parks the player far behind the stage and
        /// skips control, and respawn runs when it expires; both timers are in milliseconds.
        /// </summary>
        private int respawnDelayTimer = 0;
        private int invincibilityTimer = 0;

        #endregion

        #endregion

        #region constants

        // related to line of thumbstick resolution:
        protected const float THUMBSTICK_THRESSHOLD_RUN = 0.8f;  // amount thumbstick needs to be to run
        protected const float THUMBSTICK_THRESSHOLD_WALK = 0.3f;  // amount thumbstick needs to be to walk
        protected const float THUMBSTICK_THRESSHOLD_ATTACK = 0.1f;  // anything lower will auto-node specials and normal attacks

        // related to movement constants:
        private const float DODGE_SPEED = 3.5f;
        /// <summary>
        /// Helpless falls and air dodges cap or scale horizontal speed to 0.6 of normal, hurt
        /// states allow stick drift at 0.4 of AIR_SPEED, the hurt and tumble multipliers decay the
        /// whole velocity each frame, and a tumble ends once speed drops under
        /// SPEED_TUMBLE_ENDS_AT.
        /// </summary>
        private const float HELPLESS_FALL_CONTROL = 0.6f;
        private const float HURT_CONTROL = 0.4f;
        private const float DEACCEL_SPEED_HURT = 0.925f;
        private const float DEACCEL_SPEED_TUMBLE = 0.975f;
        private const float SPEED_TUMBLE_ENDS_AT = 0.5f;

        // related to combat
        private const float CRITICAL_KNOCKBACK_MULTIPLIER = 2.0f;
        /// <summary>
        /// Knockback is doubled for a player already at zero health, and an attacker stays credited
        /// for a kill for 2500 milliseconds after its last hit.
        /// </summary>
        private const int LAST_DAMAGED_BY_DURATION = 2500;

        /// <summary>
        /// Sparkle rate during respawn invincibility: 1000 / 15, truncated to an int, gives one
        /// particle every 66 milliseconds.
        /// </summary>
        private const int SPARKLES_PER_SEC = 15;

        // related to respawn behavior
        private const int RESPAWN_DELAY_TIME = 1500;
        /// <summary>
        /// Both values are in milliseconds: the wait before reappearing after losing a life, and
        /// the invincibility granted on that respawn.
        /// </summary>
        private const int RESPAWN_INVINCIBILITY_DURATION = 1500;  // one and a half seconds

        #endregion

        /// <summary>
        /// Runs loadAnimationContent and populateCollisionSpheres, both virtual, during
        /// construction, so any overrides execute before the subclass constructor body; entityModel
        /// must already hold a model with SkinningData in its Tag at this point, or construction
        /// throws.
        /// </summary>
        public Player() {
            this.collidesWithEntities = true;

            loadAnimationContent();
            populateCollisionSpheres();
        }

        #region INITIALIZATION AND CONTENT SECTION

        /// <summary>
        /// Copies the per-character size and weight into the Entity3D fields and fills health
        /// before base initialization; subclasses that change HEIGHT, WIDTH or WEIGHT must do so
        /// before this runs.
        /// </summary>
        public override void Initialize() {
            this.dimensions = new Vector3(WIDTH, HEIGHT, WIDTH);
            this.weight = WEIGHT;

            this.health = Game1.MAX_HEALTH;

            base.Initialize();
        }

        /// <summary>
        /// Loads the HUD frame, the player icon sheet and the HUD font that DrawHUD needs, then the
        /// base content.
        /// </summary>
        protected override void loadContent() {
            this.hudTexture = Game1.Instance.Content.Load<Texture2D>("Players/HUD");
            this.playerIcons = Game1.Instance.Content.Load<Texture2D>("Players/playerIcons");
            this.hudFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/HUDFont");

            base.loadContent();

        }

        public PlayerIndex ControllingPlayer {
            get { return this.controllingPlayer; }
        }
        /// <summary>
        /// Changing the index also changes which gamepad is read and which HUD slot, icon row and
        /// spawn point are used.
        /// </summary>
        public void AssignPlayerIndex(PlayerIndex playerIndex) {
            this.controllingPlayer = playerIndex;
        }

        public bool FacingRight {
            get { return this.facingRight; }
        }
        public float RotationY {
            get { return this.rotationY; }
        }

        #endregion

        /// <summary>
        /// The three branches exclude each other: hit lag freezes everything, including animation;
        /// the respawn delay keeps animating off-stage; and only the last branch runs control,
        /// base.Update and the blast-line checks.
        /// </summary>
        public override void Update(GameTime gameTime) {

            // "hit lag" occurs if a hitLagTimer exists and is set to some value > 0.
            // A hitLagTimer is set on the player's being hit and on the attacker's
            // having delivered the hit.
            if (this.hitLagTimer > 0) {
                // AddHitLag sets this timer on both the victim and the attacker, so both stall
                // together; while it is positive, not even animation or base.Update runs.
                hitLagTimer -= gameTime.ElapsedGameTime.Milliseconds;

            }
            else if (this.respawnDelayTimer > 0) {
                // Pins the player far behind the arena plane on every frame of the delay;
                // base.Update is not called in this branch, so nothing moves it from there.
                center = new Vector3(0, 0, -5000);
                this.respawnDelayTimer -= gameTime.ElapsedGameTime.Milliseconds;
                // The timer is clamped to 0 before respawn, so the next frame falls through to
                // normal control.
                if (this.respawnDelayTimer <= 0) {
                    this.respawnDelayTimer = 0;
                    respawn();
                }
                // While parked, animation, spheres and transforms still update, but control,
                // delayed actions and ageing of the hit registry do not.
                updateAnimations(gameTime);
                updateBoundingSpheres(gameTime);
                updateTransforms();

            }
            else {
                // Ages the hit registry first, so attack IDs whose lifetime ended stop blocking
                // new hits this frame.
                updateAttackInfo(gameTime);

                // only control the player if he isn't performing a miniState
                //  miniState relates to forcing the player to do some considered performance (like jump out of a cloud)
                if (GameState_Playing.GetInstance().CurrentMiniState == null) controlPlayer(gameTime);

                // Runs the invincibility and kill-credit timers and sets rotationY from the facing
                // chosen by control. updateAnimations must come before updateBoundingSpheres,
                // which reads this frame's bone transforms.
                uniquePlayerBehaviour(gameTime);
                updateAnimations(gameTime);
                updateBoundingSpheres(gameTime);
                updateDelayedActions(gameTime);

                // cap falling speed
                if (this.velocity.Y < -MAX_FALL_SPEED) this.velocity.Y = -MAX_FALL_SPEED;

                // attempt to die (if in danger zone)
                if (this.center.X < Game1.CurrentArena.BlastLine_MinX) die(new Vector2(1, 0));
                else if (this.center.X > Game1.CurrentArena.BlastLine_MaxX) die(new Vector2(-1, 0));
                else if (this.center.Y < Game1.CurrentArena.BlastLine_MinY) die(new Vector2(0, 1));
                else if (this.center.Y > Game1.CurrentArena.BlastLine_MaxY) die(new Vector2(0, -1));

                // update previous frame's onGround with this frame's value to allow for checking next cycle
                this.previousOnGround = this.onGround; // AFTER ALL CHANGES... otherwise first cycle will not count

                // call "shared" update function (moves player, models, etc. object does not control here!)
                base.Update(gameTime);


                // if character is on ground, restore all jumps
                if (this.onGround) this.jumpsLeft = MAX_JUMPS;

                // handle the transitions
                if (this.onGround && !this.previousOnGround) {
                    // Landing from a jump or a fall goes straight to Idle, while landing in any
                    // other state, such as an aerial attack, a hurt animation or FallHelpless,
                    // plays Land first; Land then returns to Idle when its clip ends.
                    if (currentAnimation == AnimationType.Jump ||  // if tran from jump to ground...
                        currentAnimation == AnimationType.MidAir ||
                        currentAnimation == AnimationType.PreFall ||
                        currentAnimation == AnimationType.Fall) playAnimation(AnimationType.Idle);
                    else playAnimation(AnimationType.Land);
                }

                if (!this.onGround && this.previousOnGround) {
                    // Leaving the ground without jumping, or after a jump whose count was restored
                    // while still grounded, leaves at most MAX_JUMPS - 1 jumps; with MAX_JUMPS of
                    // 2, walking off a ledge leaves 1.
                    if (this.jumpsLeft > this.MAX_JUMPS - 1) this.jumpsLeft = this.MAX_JUMPS - 1; // fall off edge
                    // Every departure from the ground detected here plays Fall, which through
                    // playAnimation also resets attack spheres and delayed actions.
                    playAnimation(AnimationType.Fall);

                }



            }

        }
        #region animation

        /// <summary>
        /// Builds the model's world matrix: scaled to a tenth, turned by rotationY and placed with
        /// its origin at MinY, the bottom of the collision box, rather than at center.Y.
        /// </summary>
        protected override void updateTransforms() {
            transforms = Matrix.CreateScale(0.1f) *
                Matrix.CreateRotationY(this.RotationY) *
                    Matrix.CreateTranslation(new Vector3(center.X, MinY, center.Z));
        }

        #endregion

        #region drawing

        /// <summary>
        /// Draws the skinned model through the render helper, then any enabled debug overlays on
        /// top.
        /// </summary>
        public override void Draw() {
            MIRIZO3DRenderHelper.DrawSRLModel_SkinnedRimLight(this);

            if (DEBUG_DRAW_COLLISION_SPHERES) drawBoundingSpheres();
            if (DEBUG_DRAW_ATTACK_SPHERES) drawAttackSpheres();
            if (DEBUG_DRAW_HITBOX) DrawCollisionObjects();

        }


        /// <summary>
        /// Draws this player's HUD slot: the icon, the frame, a health bar colored by the remaining
        /// fraction, and the lives count with a dark outline.
        /// </summary>
        public virtual void DrawHUD(SpriteBatch spriteBatch) {

            // Health color bands: at least 70 percent of MAX_HEALTH, at least 30 percent, or below
            // that; with a MAX_HEALTH of 100, health 45 falls in the middle band.
            Color healthColor = Color.White;
            if (this.Health >= Game1.MAX_HEALTH * 0.7f)
                healthColor = new Color(13, 212, 53);
            else if (this.Health >= Game1.MAX_HEALTH * 0.3f)
                healthColor = new Color(211, 212, 13);
            else healthColor = new Color(212, 53, 13);

            // The icon is drawn semi-transparent first, so the HUD frame texture, drawn next at
            // the same top-left corner, sits on top of it.
            spriteBatch.Draw(playerIcons, this.PlayerIconRectangle_ScreenSpace, this.PlayerIconRectangle_TextureSpace, new Color(255, 255, 255, 160));
            
            spriteBatch.Draw(hudTexture, new Vector2(this.PlayerIconRectangle_ScreenSpace.Left, this.PlayerIconRectangle_ScreenSpace.Top), Color.White);
            // Bar width scales linearly up to 160 pixels: at half of MAX_HEALTH it is 80 pixels
            // wide; the float division keeps it from truncating to 0.
            spriteBatch.Draw(Game1.EmptyTexture, new Rectangle(this.PlayerIconRectangle_ScreenSpace.X + 72, this.PlayerIconRectangle_ScreenSpace.Y + 68,
                (int)(((float)this.Health / (float)Game1.MAX_HEALTH) * 160), 24), healthColor);

            // Four copies offset by 4 pixels diagonally in each direction, drawn in translucent
            // black, form an outline behind the final light-gray text drawn at the unshifted
            // position.
            spriteBatch.DrawString(hudFont, "x" + this.Lives.ToString(), new Vector2(this.PlayerIconRectangle_ScreenSpace.X + 87 - 4, this.PlayerIconRectangle_ScreenSpace.Y - 4),
                new Color(0, 0, 0, 80));
            spriteBatch.DrawString(hudFont, "x" + this.Lives.ToString(), new Vector2(this.PlayerIconRectangle_ScreenSpace.X + 87 - 4, this.PlayerIconRectangle_ScreenSpace.Y + 4),
                new Color(0, 0, 0, 80));
            spriteBatch.DrawString(hudFont, "x" + this.Lives.ToString(), new Vector2(this.PlayerIconRectangle_ScreenSpace.X + 87 + 4, this.PlayerIconRectangle_ScreenSpace.Y - 4),
                new Color(0, 0, 0, 80));
            spriteBatch.DrawString(hudFont, "x" + this.Lives.ToString(), new Vector2(this.PlayerIconRectangle_ScreenSpace.X + 87 + 4, this.PlayerIconRectangle_ScreenSpace.Y + 4),
                new Color(0, 0, 0, 80));
            spriteBatch.DrawString(hudFont, "x" + this.Lives.ToString(), new Vector2(this.PlayerIconRectangle_ScreenSpace.X + 87, this.PlayerIconRectangle_ScreenSpace.Y),
                new Color(224, 224, 224));

        }

        /// <summary>
        /// HUD slots sit 256 pixels apart by player index, all at Y 588: PlayerIndex.Two, value 1,
        /// gets X = 128 + 256 = 384.
        /// </summary>
        protected Rectangle PlayerIconRectangle_ScreenSpace {
            get {
                return new Rectangle(128 + ((int)this.controllingPlayer * 256), 588, 96, 96);
            }
        }

        /// <summary>
        /// Picks a 96-pixel cell from the icon sheet: the column comes from the concrete character
        /// type, and only Player_Avatar uses the player index as the row. For example,
        /// Player_Plucky maps to the rectangle at (192, 0), and any other subclass falls back to
        /// cell (0, 0).
        /// </summary>
        protected Rectangle PlayerIconRectangle_TextureSpace {
            get {
                int x = 0;
                int y = 0;
                if (this as Player_Avatar != null) {
                    x = 0;
                    y = (int)this.controllingPlayer;
                }
                else if (this as Player_GrappleBoy != null) x = 1;
                else if (this as Player_Plucky != null) x = 2;
                else if (this as Player_White != null) x = 3;
                else if (this as Player_Wryn != null) x = 4;
                return new Rectangle(x * 96, y * 96, 96, 96);
            }
        }

        #endregion


        #region combat info

        public int Health {
            get { return this.health; }
        }

        public int Lives {
            get { return this.lives; }
        }

        /// <summary>
        /// Stores an attack ID for lifeSpan milliseconds in a free registry slot, creating one if
        /// none is free, so the list grows only to the number of hits alive at once.
        /// </summary>
        private void registerAttackInfo(string attackID, int lifeSpan) {
            attackInfo newAttackInfo = findInactiveAttackInfo();
            newAttackInfo.AttackID = attackID;
            newAttackInfo.LifeSpan = lifeSpan;
        }

        /// <summary>
        /// A slot is free when LifeSpan is negative; Reset sets it to -100, so reset entries are
        /// reused before the list grows.
        /// </summary>
        private attackInfo findInactiveAttackInfo() {
            foreach (attackInfo ai in attackInfoList) {
                if (ai.LifeSpan < 0) return ai;
            }
            // else, generate one because it did not exist
            attackInfo newAi = new attackInfo();
            attackInfoList.Add(newAi);
            return newAi;
        }

        /// <summary>
        /// Only live entries, those with LifeSpan above 0, count, so an ID stops blocking hits as
        /// soon as its lifetime runs out, even before the slot is reset.
        /// </summary>
        private bool isAttackRegisteredInList(string attackID) {
            foreach (attackInfo ai in attackInfoList) {
                if (ai.LifeSpan <= 0) continue;
                if (ai.AttackID == attackID) return true;
            }
            return false;
        }

        private void clearAllAttackInfo() {
            foreach (attackInfo ai in attackInfoList) ai.Reset();
        }

        /// <summary>
        /// Counts each live entry down by the frame's elapsed milliseconds and frees it at 0 or
        /// below; this runs only in the normal branch of Update, so lifetimes do not age during hit
        /// lag or the respawn delay.
        /// </summary>
        private void updateAttackInfo(GameTime gameTime) {
            foreach (attackInfo ai in this.attackInfoList) {
                if (ai.LifeSpan > 0) {
                    ai.LifeSpan -= gameTime.ElapsedGameTime.Milliseconds;
                    if (ai.LifeSpan <= 0) ai.Reset();
                }
            }
        }

        /// <summary>
        /// Replaces rather than adds to any remaining hit lag, so overlapping hits restart the
        /// freeze at the latest value.
        /// </summary>
        public void AddHitLag(float hitLagInMilliseconds) {
            this.hitLagTimer = hitLagInMilliseconds;

        }


        public int Score {
            get { return this.score; }
        }
        /// <summary>
        /// Called by die on the player credited with the kill.
        /// </summary>
        public void AddToScore() {
            this.score++;
        }

        /// <summary>
        /// Order matters: the invincibility and duplicate checks come before any state change, and
        /// the knockback multiplier is chosen before this hit's damage is subtracted, so doubled
        /// knockback applies only to a player whose health was already 0.
        /// </summary>
        public virtual void TakeDamage(CollisionSphere_Player playerSphere, CollisionSphere_Attack attackSphere) {
            // ensure it is not already damaged by that attack
            if (IsInvincible() == true) return;
            // The ID is held for the sphere's remaining life plus 25 milliseconds, so a sphere
            // that overlaps for many frames damages this player once.
            if (this.isAttackRegisteredInList(attackSphere.AttackID)) return;
            this.registerAttackInfo(attackSphere.AttackID, (int)attackSphere.LifeSpan + 25);

            // only applied if the attack sphere has an owner
            if (attackSphere.Owner != null) { // environmental attacks do not set this value!
                // Environmental spheres have no owner, so they neither credit a kill nor refresh
                // the last-damaged-by timer.
                this.lastDamagedBy = (int)attackSphere.Owner.ControllingPlayer;
                this.lastDamagedByTimer = Player.LAST_DAMAGED_BY_DURATION;
            }

            // Knockback replaces the current velocity outright: a launch vector of (0.6, 0.8) with
            // knockback 3 gives velocity (1.8, 2.4, 0), or (3.6, 4.8, 0) if health was already 0.
            this.velocity = new Vector3(attackSphere.LaunchVector.X, attackSphere.LaunchVector.Y, 0) * attackSphere.Knockback;
            if (this.Health <= 0) this.velocity *= Player.CRITICAL_KNOCKBACK_MULTIPLIER;

            // choose whether to play hurt.1 or hurt.2
            if (this.health <= 0) playAnimation(AnimationType.Tumble);
            else {
                // playAnimation resets all attack spheres and delayed actions, so being hit
                // cancels any attack this player was performing; a player already tumbling keeps
                // its current clip, because playAnimation ignores a repeat.
                if (Game1.RandomNumber.Next(0, 2) == 0) this.playAnimation(AnimationType.Hurt1);
                else this.playAnimation(AnimationType.Hurt2);
            }

            if (attackSphere.Owner != null) {
                // Turns the victim toward the attacker: an attacker further right makes
                // facingRight true.
                if (attackSphere.Owner.Center.X > this.Center.X) this.facingRight = true;
                else this.facingRight = false;
            }

            // Health is clamped at 0 rather than going negative; 0 health does not kill by itself,
            // since die is triggered only by crossing a blast line in Update.
            this.health -= attackSphere.Damage;
            if (this.health <= 0) this.health = 0;
            // Both sides receive the same hit lag, which freezes victim and attacker together.
            this.AddHitLag(attackSphere.HitLag);
            if (attackSphere.Owner != null) attackSphere.Owner.AddHitLag(attackSphere.HitLag);

            // Guarantees at least one jump after being hit. Clearing onGround and previousOnGround
            // together keeps the leave-ground check in Update from playing Fall over the hurt
            // animation.
            if (this.jumpsLeft <= 0) this.jumpsLeft = 1;
            this.onGround = false;
            this.previousOnGround = false;

            // An attack passes both sphere centers, so the spark appears midway between them; the
            // rumble is stronger when the hit leaves health at 0.
            createDamageParticles(playerSphere.Center, attackSphere.Center, attackSphere.LaunchVector, attackSphere.Knockback);

            // send humungous vibe if dying, or normal vibe if attack was sufficient to damage
            if (this.health <= 0) MIRIZORumbleEngine.GetInstance().RumbleController(this.ControllingPlayer,
                160, 0.9f, new Vector2(0.85f, 0.85f));
            else MIRIZORumbleEngine.GetInstance().RumbleController(this.ControllingPlayer,
                125, 0.95f, new Vector2(0.45f, 0.45f));
        }

        /// <summary>
        /// Same flow as TakeDamage for hits that have no attack sphere: no facing change, no kill
        /// credit, a fixed 400-millisecond duplicate window per attackID, a fixed 16-millisecond
        /// hit lag on this player only, and always the Tumble animation.
        /// </summary>
        public virtual void TakeEnvironmentalDamage(int damage, float knockback, Vector2 launchVector, string attackID) {
            if (this.IsInvincible() == true) return;
            if (this.isAttackRegisteredInList(attackID)) return;
            this.registerAttackInfo(attackID, 400);

            // A zero launch vector is replaced by an upward unit vector tilted by a random angle,
            // so hazards without a set direction still launch the player.
            if (launchVector == Vector2.Zero) {
                Vector2 v = new Vector2(0, 1); // default to pointing up
                // rotate the vector in the z plane up to 30 deg:
                Matrix m = Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2(-30, 30)));
                launchVector = MIRIZOUtility.SafeNormalizeVector2(Vector2.Transform(v, m));
            }

            this.velocity = new Vector3(launchVector.X, launchVector.Y, 0) * knockback;
            if (this.Health <= 0) this.velocity *= Player.CRITICAL_KNOCKBACK_MULTIPLIER;

            this.playAnimation(AnimationType.Tumble);

            this.health -= damage;
            if (health <= 0) health = 0;
            this.AddHitLag(16);

            // make available to double jump but not recover utterly
            if (this.jumpsLeft <= 0) this.jumpsLeft = 1;
            this.onGround = false;
            this.previousOnGround = false;

            // Both centers passed here are this player's center, so the impact spark lands on the
            // player.
            createDamageParticles(this.Center, this.Center, launchVector, knockback);


            // send humungous vibe if dying, or normal vibe if attack was sufficient to damage
            if (this.health <= 0) MIRIZORumbleEngine.GetInstance().RumbleController(this.ControllingPlayer,
                160, 0.9f, new Vector2(0.85f, 0.85f));
            else MIRIZORumbleEngine.GetInstance().RumbleController(this.ControllingPlayer,
                125, 0.95f, new Vector2(0.45f, 0.45f));
        }


        /// <summary>
        /// Camera shake grows as health falls: Lerp runs from 1 at 0 health to 0.5 at full health,
        /// so half health gives 0.75. One of three impact sounds is chosen at random.
        /// </summary>
        private void createDamageParticles(Vector3 playerSphereCenter, Vector3 attackSphereCenter, Vector2 launchVector, float knockback) {
            Game1.Camera.Shake(MathHelper.Lerp(1, 0.5f, (float)this.Health / (float)Game1.MAX_HEALTH), 0.8f);
            switch (Game1.RandomNumber.Next(0, 3)) {
                case 0: MIRIZOAudioEngine.GetInstance().PlaySound("impact_1"); break;
                case 1: MIRIZOAudioEngine.GetInstance().PlaySound("impact_2"); break;
                case 2: MIRIZOAudioEngine.GetInstance().PlaySound("impact_3"); break;
            }


            int largeOrMed = 0;
            if (Game1.RandomNumber.Next(0, 2) == 0) largeOrMed = 1;

            MIRIZOParticleEngine3D.GetInstance().MakeParticle(Vector3.Lerp(playerSphereCenter, attackSphereCenter, 0.5f), 12.5f,
                Vector3.Zero, 0, 1f, 0.05f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0f, 1.015f, 2 + largeOrMed, 0);
            MIRIZOParticleEngine3D.GetInstance().MakeParticle(Vector3.Lerp(playerSphereCenter, attackSphereCenter, 0.5f), 10, 
                Vector3.Zero, 0, 1f, 0.06f, 0f, 0f, 1.005f, 2 + largeOrMed, 1);

            MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center, 22,
                new Vector3(launchVector.X, launchVector.Y, 0), 0, 0.5f, 0.06f,
                MIRIZOUtility.Vector2ToRadians(new Vector2(launchVector.Y, launchVector.X)), 0, 1.025f, 4, 0);


            // Three debris particles start 5 units out along the launch direction, each tilted by
            // a random angle from Next(-12, 12) degrees and given a random speed factor of Next(4,
            // 12) * 0.1.
            for (int i = 0; i < 3; i++) {
                Vector3 v = new Vector3(launchVector.X, launchVector.Y, 0);
                v = Vector3.Transform(v, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-12, 12))));
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center + v * 5, 2 + Game1.RandomNumber.Next(0, 20) * 0.1f,
                        v * (Game1.RandomNumber.Next(4, 12) * 0.1f),
                        Game1.RandomNumber.Next(50, 100), 0.75f, 0f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                        MathHelper.ToRadians(2), 1.015f, Game1.RandomNumber.Next(0, 2), 0);
            }
        }

        /// <summary>
        /// deathVector points back toward the arena, since Update passes (1, 0) for the left blast
        /// line, so the three particle groups of 3, 3 and 5 spray inward with spreads widening from
        /// about 4 to 8 to 12 degrees and sizes shrinking from 40 to 30 to 15.
        /// </summary>
        private void createDeathparticles(Vector2 deathVector) {
            Game1.Camera.Shake(10, 0.925f);
            MIRIZOAudioEngine.GetInstance().PlaySound("die_1");

            MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center, 50,
                Vector3.Zero, 50, 0.5f, 0.025f, 0f, 0f, 1.25f, 2, 1);

            for (int i = 0; i < 3; i++) {
                Vector3 v = new Vector3(deathVector.X, deathVector.Y, 0);
                v = Vector3.Transform(v, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-4, 4))));
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center, 40 + Game1.RandomNumber.Next(-20, 20) * 0.1f,
                        v * (Game1.RandomNumber.Next(50, 70) * 0.1f),
                        Game1.RandomNumber.Next(100, 200), 0.5f, 0f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                        MathHelper.ToRadians(2), 1f, Game1.RandomNumber.Next(0, 2), 0);
                }

            for (int i = 0; i < 3; i++) {
                Vector3 v = new Vector3(deathVector.X, deathVector.Y, 0);
                v = Vector3.Transform(v, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-8, 8))));
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center, 30 + Game1.RandomNumber.Next(-10, 10) * 0.1f,
                        v * (Game1.RandomNumber.Next(40, 60) * 0.1f),
                        Game1.RandomNumber.Next(120, 240), 0.4f, 0f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                        MathHelper.ToRadians(3), 1f, Game1.RandomNumber.Next(0, 2), 0);
            }

            for (int i = 0; i < 5; i++) {
                Vector3 v = new Vector3(deathVector.X, deathVector.Y, 0);
                v = Vector3.Transform(v, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-12, 12))));
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center, 15 + Game1.RandomNumber.Next(-10, 10) * 0.1f,
                        v * (Game1.RandomNumber.Next(30, 50) * 0.1f),
                        Game1.RandomNumber.Next(150, 300), 0.3f, 0f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                        MathHelper.ToRadians(4), 1f, Game1.RandomNumber.Next(0, 2), 0);
            }

        }

        #endregion

        #region collision methods

        /// <summary>
        /// Pending hits and delayed actions are cleared first, so nothing from the old life fires
        /// later; the credited player comes from lastDamagedBy, which is -1 when no player has hit
        /// this one within the last 2500 milliseconds.
        /// </summary>
        private void die(Vector2 deathVector) {
            this.clearAllAttackInfo();
            this.clearAllDelayedActions();

            this.lives--;

            createDeathparticles(deathVector);
            if (this.lastDamagedBy >= 0) {
                // PlayerList is indexed by the same PlayerIndex value that TakeDamage stored, so
                // the attacker's slot must hold its Player.
                if (Game1.Instance.PlayerList[this.lastDamagedBy] != null)
                    Game1.Instance.PlayerList[this.lastDamagedBy].AddToScore();
            }


            // With lives remaining the respawn delay starts, and the next Update takes the respawn
            // branch; otherwise alive is cleared and no respawn is scheduled.
            if (this.lives <= 0) this.alive = false;
            else this.respawnDelayTimer = RESPAWN_DELAY_TIME;

            this.health = 0;
            MIRIZORumbleEngine.GetInstance().RumbleController(this.ControllingPlayer,
                250, 0.925f, new Vector2(0.95f, 0.95f));
        }

        /// <summary>
        /// Places the player at its index's spawn point on the Z = 0 plane, facing toward X = 0,
        /// with velocity and kill credit cleared and health full.
        /// </summary>
        private void respawn() {
            this.Center = new Vector3(Game1.CurrentArena.SpawnLocations[(int)ControllingPlayer].X,
                Game1.CurrentArena.SpawnLocations[(int)ControllingPlayer].Y, 0);
            if (this.Center.X > 0) this.facingRight = false;
            else this.facingRight = true;
            this.velocity = Vector3.Zero;
            this.playAnimation(AnimationType.Fall);
            this.lastDamagedBy = -1;
            this.lastDamagedByTimer = 0;
            this.health = Game1.MAX_HEALTH;
            // Invincibility is granted only when lives are below MAX_LIVES, so the first
            // appearance of a match, reached through PrepareForMatch's delay with full lives, gets
            // none.
            if (this.lives < Game1.MAX_LIVES) this.invincibilityTimer = Player.RESPAWN_INVINCIBILITY_DURATION;

            // Five particles in a ring: rotating the up vector in 72-degree steps covers the full
            // 360 degrees.
            for (int i = 0; i < 5; i++) {
                Vector3 v = Vector3.Transform(new Vector3(0, 1, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(72) * i));
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(this.Center, Game1.RandomNumber.Next(40, 150) * 0.1f,
                        v * (Game1.RandomNumber.Next(2, 10) * 0.1f),
                        Game1.RandomNumber.Next(100, 400), 0.85f, 0f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                        MathHelper.ToRadians(0.25f), 1.015f, Game1.RandomNumber.Next(0, 2), 0);
            }


            MIRIZOAudioEngine.GetInstance().PlaySound("noise_5");
        }


        #endregion

        #region entity3d methods' overrides

        /// <summary>
        /// Poses the character for a menu: the caller supplies the placement matrix, which is
        /// scaled here by 0.15 instead of the 0.1 used in play, and passes the animation as an
        /// AnimationType number. No input, physics or timers run here.
        /// </summary>
        public virtual void MenuUpdate(Matrix nonScaledTransforms, Camera3D camera, int animation, GameTime gameTime) {
            this.transforms = Matrix.CreateScale(0.15f) * nonScaledTransforms;
            this.playAnimation((AnimationType)animation);
            this.updateAnimations(gameTime);
            this.updateBoundingSpheres(gameTime);

        }

        /// <summary>
        /// Resets a player for a new match. The respawn delay staggers entry by index: player One
        /// appears after 500 ms, Two after 750, Three after 1000 and Four after 1250, each through
        /// the normal respawn path.
        /// </summary>
        public virtual void PrepareForMatch() {
            this.clearAllAttackInfo();
            this.clearAllDelayedActions();
            this.alive = true;
            this.lives = Game1.MAX_LIVES;
            this.health = Game1.MAX_HEALTH;
            this.score = 0;
            this.respawnDelayTimer = 500 + ((int)this.controllingPlayer * 250);
        }

        #endregion

        #region animation methods

        protected virtual void loadAnimationContent() {
            // The model's Tag must be SkinningData containing a clip named Idle; a missing tag
            // throws here.
            skinningData = entityModel.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            AnimationPlayer = new AnimationPlayer(skinningData);

            AnimationClip clip = skinningData.AnimationClips["Idle"];
            AnimationPlayer.StartClip(clip);
        }
        /// <summary>
        /// A call is a no-op for the current animation or for a clip name the model lacks, so
        /// AnimationType values without a clip leave the state unchanged. A real switch clears
        /// delayed actions and resets all attack spheres, so attack overrides must call AddAttack
        /// and AddDelayedAction after playing their animation.
        /// </summary>
        protected virtual void playAnimation(AnimationType newAnim) {
            if (this.currentAnimation == newAnim) return;

            if (!skinningData.AnimationClips.ContainsKey(newAnim.ToString())) return;
            if (skinningData.AnimationClips[newAnim.ToString()] == null) return;

            this.clearAllDelayedActions();
            this.ResetAttacks();

            AnimationClip clip = skinningData.AnimationClips[newAnim.ToString()];
            AnimationPlayer.StartClip(clip);
            this.currentAnimation = newAnim;
        }
        /// <summary>
        /// Transitions are resolved before the clip advances, so a clip ending this frame is
        /// replaced first; the AnimationPlayer then gets this frame's time, with the entity's
        /// Transforms as the root.
        /// </summary>
        protected virtual void updateAnimations(GameTime gameTime) {
            this.updateAnimationTransitions(gameTime);
            AnimationPlayer.Update(gameTime.ElapsedGameTime, true, this.Transforms);
        }
        /// <summary>
        /// Looks one frame ahead: the clip counts as over if this frame's elapsed time would reach
        /// its duration; at 0.95 s into a 1 s clip with a 60 ms frame, it returns true.
        /// </summary>
        protected virtual bool isCurrentAnimationOver(GameTime gameTime) {
            if (this.AnimationPlayer.CurrentTime + gameTime.ElapsedGameTime >= this.AnimationPlayer.CurrentClip.Duration) return true;
            return false;
        }
        /// <summary>
        /// Runs only when the current clip is ending, and picks what follows. Choosing the same
        /// state keeps the clip going, because playAnimation ignores repeats; null means the next
        /// state depends on whether the player is grounded.
        /// </summary>
        protected void updateAnimationTransitions(GameTime gameTime) {
            if (this.isCurrentAnimationOver(gameTime) == false) return;

            AnimationType? newAnim = null;

            switch (this.currentAnimation) {
                case AnimationType.Idle:
                    // About one in ten finished Idle cycles turns into Bored, which goes back to
                    // Idle when done.
                    if (Game1.RandomNumber.Next(0, 10) == 0) newAnim = AnimationType.Bored;
                    else newAnim = AnimationType.Idle;
                    break;
                case AnimationType.Walk: newAnim = AnimationType.Walk; break;
                case AnimationType.Run: newAnim = AnimationType.Run; break;
                case AnimationType.Jump: newAnim = AnimationType.MidAir; break;
                case AnimationType.MidAir:
                    // MidAir repeats while the player is still rising and hands over to PreFall,
                    // then Fall, once vertical velocity is 0 or downward.
                    if (this.velocity.Y > 0) newAnim = AnimationType.MidAir;
                    else newAnim = AnimationType.PreFall;
                    break;
                case AnimationType.PreFall: newAnim = AnimationType.Fall; break;
                case AnimationType.Fall: newAnim = AnimationType.Fall; break;
                case AnimationType.FallHelpless: newAnim = AnimationType.FallHelpless; break;
                case AnimationType.Land: newAnim = AnimationType.Idle; break;
                case AnimationType.Hurt1: newAnim = null; break; // set based on velocity
                case AnimationType.Hurt2: newAnim = null; break;  // set based on velocity
                case AnimationType.Flying: newAnim = null; break; // set based on velocity
                case AnimationType.Tumble:
                    // Tumble ends when total speed drops below 0.5 or the player falls faster than
                    // 0.5; velocity (0.3, -0.6) ends it through the second test even though its
                    // length is about 0.67.
                    if (this.velocity.Length() < SPEED_TUMBLE_ENDS_AT || this.velocity.Y < -SPEED_TUMBLE_ENDS_AT) newAnim = null;
                    else newAnim = AnimationType.Tumble;
                    break;
                case AnimationType.Attack_Jab: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_Jab2: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_Jab3: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_Dash: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_FTilt: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_FSmash: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_UTilt: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_USmash: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_DTilt: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_DSmash: newAnim = AnimationType.Idle; break;
                case AnimationType.Attack_NAir: newAnim = AnimationType.Fall; break;
                case AnimationType.Attack_FAir: newAnim = AnimationType.Fall; break;
                case AnimationType.Attack_UAir: newAnim = AnimationType.Fall; break;
                case AnimationType.Attack_DAir: newAnim = AnimationType.Fall; break;
                case AnimationType.Attack_BAir: newAnim = AnimationType.Fall; break;
                case AnimationType.GroundDodge: newAnim = AnimationType.Idle; break;
                // An air dodge always ends in FallHelpless, which repeats until landing, allows
                // only reduced steering in controlPlayer, and plays Land on touchdown.
                case AnimationType.AirDodge: newAnim = AnimationType.FallHelpless; break;
                case AnimationType.Bored: newAnim = AnimationType.Idle; break;
                case AnimationType.Taunt: newAnim = AnimationType.Idle; break;
                case AnimationType.Victory: newAnim = AnimationType.Victory; break;
                case AnimationType.Defeat: newAnim = AnimationType.Defeat; break;
            }

            // Hurt, Flying and a finished Tumble fall back to Idle on the ground or Fall in the
            // air.
            if (newAnim == null) {
                if (onGround) newAnim = AnimationType.Idle;
                else newAnim = AnimationType.Fall;
            }

            this.playAnimation((AnimationType)newAnim);
        }

        /// <summary>
        /// Returns a new list on each call, holding only the spheres whose Alive flag is set.
        /// </summary>
        public List<CollisionSphere_Player> GetActivePlayerSpheres() {
            List<CollisionSphere_Player> newList = new List<CollisionSphere_Player>();
            foreach (CollisionSphere_Player sp in this.sphereCollection_Player) {
                if (sp.Alive == false) continue;
                newList.Add(sp);
            }
            return newList;
        }

        protected List<CollisionSphere_Attack> SphereCollection_AllAttacks {
            get { return this.sphereCollection_Attack; }
        }

        /// <summary>
        /// Returns a new list of the pooled attack spheres whose Relevant flag is set; Alive, not
        /// Relevant, decides updating and reuse elsewhere in this class.
        /// </summary>
        public List<CollisionSphere_Attack> GetActiveAttackSpheres() {
            List<CollisionSphere_Attack> newList = new List<CollisionSphere_Attack>();
            foreach (CollisionSphere_Attack sp in this.sphereCollection_Attack) {
                if (sp.Relevant == false) continue;
                newList.Add(sp);
            }
            return newList;
        }

        /// <summary>
        /// Preallocates 15 blank attack spheres owned by this player and resets them, so AddAttack
        /// normally reuses a sphere rather than allocating one.
        /// </summary>
        protected virtual void populateCollisionSpheres() {
            this.sphereCollection_Attack.Clear();
            for (int i = 0; i < 15; i++)
                sphereCollection_Attack.Add(new CollisionSphere_Attack(1, Vector3.Zero, "", this));
            this.ResetAttacks();
        }
        /// <summary>
        /// Bone world transforms come from the AnimationPlayer, so this must run after
        /// updateAnimations in the same frame; attack spheres whose Alive flag is false are
        /// skipped.
        /// </summary>
        protected virtual void updateBoundingSpheres(GameTime gameTime) {

            Matrix[] boneTransforms = this.AnimationPlayer.GetWorldTransforms();
            foreach (CollisionSphere_Player sphere in this.sphereCollection_Player) sphere.Update(boneTransforms, this.skinningData, gameTime);
            foreach (CollisionSphere_Attack sphere in this.sphereCollection_Attack) if (sphere.Alive == true) sphere.Update(boneTransforms, this.skinningData, gameTime);
                
        }

        protected void ResetAttacks() {
            foreach (CollisionSphere_Attack sp in this.SphereCollection_AllAttacks) sp.Reset();
        }
        /// <summary>
        /// Arms an attack sphere attached to a bone. The launch vector's X is mirrored when facing
        /// left, so (0.7, 0.5) becomes (-0.7, 0.5), which means facing must be settled before this
        /// call. The first sphere with Alive false is reused, and the pool grows only when every
        /// sphere is alive.
        /// </summary>
        protected void AddAttack(float radius, Vector3 offset,
                                string boneName, int startFrame,
                                int lifeSpanInFrames, int damage,
                                float knockback, Vector2 launchVector, int hitLagFrames, 
                                string attackID, AttackSphereType sphereType) {
            if (this.FacingRight == false) launchVector.X = launchVector.X * -1;
            foreach (CollisionSphere_Attack sp in SphereCollection_AllAttacks) {
                if (sp.Alive == true) continue;
                sp.SetParameters_Attack(radius, offset, boneName, this, startFrame, lifeSpanInFrames, damage,
                        knockback, launchVector, hitLagFrames, attackID, sphereType);
                return;
            }
            CollisionSphere_Attack newSp = new CollisionSphere_Attack(radius, offset, boneName, this);
            newSp.SetParameters_Attack(radius, offset, boneName, this, startFrame, lifeSpanInFrames, damage,
                knockback, launchVector, hitLagFrames, attackID, sphereType);

            sphereCollection_Attack.Add(newSp);
            

        }
        protected void drawBoundingSpheres() {
            foreach (CollisionSphere_Player sphere in this.sphereCollection_Player) sphere.Draw();

        }
        protected void drawAttackSpheres() {
            foreach (CollisionSphere_Attack sphere in this.SphereCollection_AllAttacks) sphere.Draw();

        }





        #endregion

        #region movement and control methods

        /// <summary>
        /// Reads the pad once per call and handles, in order: jumps, variable jump height, movement
        /// by state, platform fall-through and fast fall, attacks, dodges and taunts. Every button
        /// uses edge detection, pressed now and not in pgps, and pgps refreshes only here, so a
        /// button pressed during hit lag or a mini state still counts as new on the next controlled
        /// frame.
        /// </summary>
        private void controlPlayer(GameTime gameTime) {

            #region register gamepad state

            this.pgps = this.gps;
            this.gps = GamePad.GetState(this.controllingPlayer);

            #endregion

            #region jump

            // execute jump
            if (this.gps.Buttons.A == ButtonState.Pressed && this.pgps.Buttons.A != ButtonState.Pressed) {
                // Jumps are accepted only from idle, movement and airborne states; the empty
                // branch swallows the press during any attack, dodge, hurt or land state.
                if (this.currentAnimation != AnimationType.Idle && this.currentAnimation != AnimationType.Bored &&
                    this.currentAnimation != AnimationType.Walk && this.currentAnimation != AnimationType.Run &&
                    this.currentAnimation != AnimationType.Jump && this.currentAnimation != AnimationType.MidAir &&
                    this.currentAnimation != AnimationType.PreFall && this.currentAnimation != AnimationType.Fall) {
                }
                else jump();
            }

            // decrease velocity if player releases jump button while on upswing
            if (this.Velocity.Y > 0 && this.gps.Buttons.A != ButtonState.Pressed && (this.currentAnimation == AnimationType.Jump ||
                this.currentAnimation == AnimationType.MidAir || this.currentAnimation == AnimationType.PreFall ||
                this.currentAnimation == AnimationType.Fall || this.currentAnimation == AnimationType.Attack_NAir || this.currentAnimation == AnimationType.Attack_UAir ||
                this.currentAnimation == AnimationType.Attack_FAir || this.currentAnimation == AnimationType.Attack_DAir || this.currentAnimation == AnimationType.Attack_BAir ||
                this.currentAnimation == AnimationType.AirDodge)) {
                // Releasing A while rising shortens the jump: vertical speed drops by 10 percent
                // each frame, so 2.0 becomes 1.8, then 1.62.
                this.velocity.Y *= 0.9f;
            }

            #endregion

            #region handling movement vs action states

            // handle general deacceleration based on state:
            if ((
                !onGround && this.currentAnimation == AnimationType.AirDodge ||
                (onGround && (this.currentAnimation == AnimationType.GroundDodge || this.currentAnimation == AnimationType.Land || this.currentAnimation == AnimationType.Attack_Dash ||
                this.currentAnimation == AnimationType.Attack_DSmash || this.currentAnimation == AnimationType.Attack_DTilt ||
                this.currentAnimation == AnimationType.Attack_FSmash || this.currentAnimation == AnimationType.Attack_FTilt ||
                this.currentAnimation == AnimationType.Attack_Jab || this.currentAnimation == AnimationType.Attack_Jab2 ||
                this.currentAnimation == AnimationType.Attack_Jab3 || this.currentAnimation == AnimationType.Attack_USmash ||
                this.currentAnimation == AnimationType.Attack_UTilt || this.currentAnimation == AnimationType.Taunt)))
                ) {
                // Action states lock out steering and only apply friction: grounded actions use
                // DEACCEL_SPEED_GROUND, an air dodge uses DEACCEL_SPEED_AIR, and X speed snaps to
                // 0 below 0.05.
                if (onGround) {
                    this.velocity.X *= DEACCEL_SPEED_GROUND;
                    if (Math.Abs(this.velocity.X) < 0.05f) this.velocity.X = 0;
                }
                else {
                    this.velocity.X *= DEACCEL_SPEED_AIR;
                    if (Math.Abs(this.velocity.X) < 0.05f) this.velocity.X = 0;
                }

            }
            else if (
                this.currentAnimation == AnimationType.Hurt1 || this.currentAnimation == AnimationType.Hurt2 ||
                this.currentAnimation == AnimationType.Flying || this.currentAnimation == AnimationType.Tumble) {
                // Hurt states decay both axes of velocity each frame, and tumbles decay more
                // slowly; below 0.025 total speed the player stops.
                if (currentAnimation == AnimationType.Hurt1 || currentAnimation == AnimationType.Hurt2) {
                    this.velocity *= DEACCEL_SPEED_HURT;
                    if (velocity.Length() < 0.025f) {
                        velocity.X = 0;
                        velocity.Y = 0;
                    }
                }
                else if (this.currentAnimation == AnimationType.Tumble || this.currentAnimation == AnimationType.Flying) {
                    this.velocity *= DEACCEL_SPEED_TUMBLE;
                    if (velocity.Length() < 0.025f) {
                        velocity.X = 0;
                        velocity.Y = 0;
                    }
                }
                // Drift while hurt is passed to Move rather than added to velocity; a full stick
                // gives AIR_SPEED * HURT_CONTROL, which is 0.6 with the defaults.
                if (Math.Abs(this.gps.ThumbSticks.Left.X) >= THUMBSTICK_THRESSHOLD_WALK)
                    this.Move(new Vector3(this.gps.ThumbSticks.Left.X * this.AIR_SPEED * HURT_CONTROL, 0, 0));

            }
            else if (this.currentAnimation == AnimationType.FallHelpless) {
                // A helpless fall allows steering up to AIR_SPEED * 0.6, which is 0.9 with the
                // defaults, and decays speed when the stick is idle.
                if (Math.Abs(this.gps.ThumbSticks.Left.X) >= THUMBSTICK_THRESSHOLD_WALK) {
                    if (this.gps.ThumbSticks.Left.X < 0) this.velocity.X -= this.ACCEL_SPEED_AIR;
                    else this.velocity.X += this.ACCEL_SPEED_AIR;
                    if (this.velocity.X <= -AIR_SPEED * HELPLESS_FALL_CONTROL) this.velocity.X = -AIR_SPEED * HELPLESS_FALL_CONTROL;
                    if (this.velocity.X >= AIR_SPEED * HELPLESS_FALL_CONTROL) this.velocity.X = AIR_SPEED * HELPLESS_FALL_CONTROL;
                }
                else {
                    this.velocity.X *= DEACCEL_SPEED_AIR;
                    if (Math.Abs(this.velocity.X) < 0.05f) this.velocity.X = 0;
                }


            }
            else {
                // normal handling for movement controls:
                if (Math.Abs(this.gps.ThumbSticks.Left.X) >= THUMBSTICK_THRESSHOLD_WALK) {

                    // handle ground:
                    if (onGround) {
                        // handle running
                        if (Math.Abs(this.gps.ThumbSticks.Left.X) >= THUMBSTICK_THRESSHOLD_RUN) {
                            // Running adds ACCEL_SPEED_GROUND per frame up to RUN_SPEED: from rest
                            // with the defaults, 0.5, then 1.0, then 1.5.
                            if (this.gps.ThumbSticks.Left.X < 0) this.velocity.X -= this.ACCEL_SPEED_GROUND;
                            else this.velocity.X += this.ACCEL_SPEED_GROUND;
                            if (this.velocity.X <= -RUN_SPEED) this.velocity.X = -RUN_SPEED;
                            if (this.velocity.X >= RUN_SPEED) this.velocity.X = RUN_SPEED;
                            playAnimation(AnimationType.Run);
                        }
                        // handle walking
                        else {
                            // Walking uses the same step but caps at WALK_SPEED, so easing the
                            // stick from a run to a walk tilt clamps 1.5 down to 0.5 at once.
                            if (this.gps.ThumbSticks.Left.X < 0) this.velocity.X -= this.ACCEL_SPEED_GROUND;
                            else this.velocity.X += this.ACCEL_SPEED_GROUND;
                            if (this.velocity.X <= -WALK_SPEED) this.velocity.X = -WALK_SPEED;
                            if (this.velocity.X >= WALK_SPEED) this.velocity.X = WALK_SPEED;
                            playAnimation(AnimationType.Walk);

                        }

                        // On the ground facing follows the stick; in the air this branch leaves
                        // facing alone, which is what lets the aerial attack code tell forward
                        // from back.
                        if (this.gps.ThumbSticks.Left.X < 0) this.facingRight = false;
                        else this.facingRight = true;

                    }
                    else { // handle airborne

                        // Air steering adds ACCEL_SPEED_AIR per frame up to AIR_SPEED; with the
                        // defaults that is steps of 0.32 toward a cap of 1.5.
                        if (this.gps.ThumbSticks.Left.X < 0) this.velocity.X -= this.ACCEL_SPEED_AIR;
                        else this.velocity.X += this.ACCEL_SPEED_AIR;
                        if (this.velocity.X <= -AIR_SPEED) this.velocity.X = -AIR_SPEED;
                        if (this.velocity.X >= AIR_SPEED) this.velocity.X = AIR_SPEED;
                    }
                }
                else if (Math.Abs(this.gps.ThumbSticks.Left.X) < THUMBSTICK_THRESSHOLD_WALK) {
                    // Handle idling, including grounded deacceleration
                    if (onGround) {
                        this.velocity.X *= DEACCEL_SPEED_GROUND;
                        if (Math.Abs(this.velocity.X) < 0.05f) this.velocity.X = 0;
                        // In Idle or Bored, a stick between 0.1 and 0.3 turns the character around
                        // without walking.
                        if (this.currentAnimation == AnimationType.Idle || this.currentAnimation == AnimationType.Bored) {
                            if (Math.Abs(this.gps.ThumbSticks.Left.X) > THUMBSTICK_THRESSHOLD_ATTACK) {
                                if (this.gps.ThumbSticks.Left.X > 0) this.facingRight = true;
                                else this.facingRight = false;
                            }
                        }
                    }
                    else {
                        this.velocity.X *= DEACCEL_SPEED_AIR;
                        if (Math.Abs(this.velocity.X) < 0.05f) this.velocity.X = 0;
                    }

                    // handle transition from run and walks to idle: play idle if this state was skipped
                    if (currentAnimation == AnimationType.Walk || currentAnimation == AnimationType.Run)
                        playAnimation(AnimationType.Idle);
                }
            }

            #endregion

            #region fallthrough platforms

            // The fall-through window counts down only while controlPlayer runs.
            if (this.fallThroughTimer > 0) this.fallThroughTimer -= gameTime.ElapsedGameTime.Milliseconds;

            // A downward flick: the previous stick Y was at most 0.15 and it fell by more than 0.4
            // in one read, for example from 0 to -0.5. On the ground in a movement state this
            // opens a 100 ms window in which onCollision ignores semi-solid platforms, and gives a
            // small downward push; in the air it snaps a falling or near-peak velocity to
            // -MAX_FALL_SPEED unless a fall-through window is open.
            if (this.pgps.ThumbSticks.Left.Y <= 0.15f && this.pgps.ThumbSticks.Left.Y - this.gps.ThumbSticks.Left.Y > 0.4f) {
                // handle fall through semi-solid platform function
                if (this.onGround) {
                    if (this.currentAnimation == AnimationType.Idle || this.currentAnimation == AnimationType.Bored ||
                        this.currentAnimation == AnimationType.Walk || this.currentAnimation == AnimationType.Run) {
                        this.fallThroughTimer = 100;
                        this.velocity.Y = -0.5f;
                    }
                }
                else {
                    // make him fast fall a little faster (once mid air) (makes everything feel more responsive imo)
                    if (this.velocity.Y < 0.1f && this.velocity.Y > -MAX_FALL_SPEED && this.fallThroughTimer <= 0) this.velocity.Y = -MAX_FALL_SPEED;

                }
            }


            #endregion

            #region attacks

            // handle X attacks
            if (this.gps.Buttons.X == ButtonState.Pressed && this.pgps.Buttons.X != ButtonState.Pressed) {
                // X attacks may also start from the jab states, so repeated presses can chain
                // jabs; attack_genericJab picks the next step.
                if (this.currentAnimation != AnimationType.Idle && this.currentAnimation != AnimationType.Bored &&
                    this.currentAnimation != AnimationType.Fall && this.currentAnimation != AnimationType.Jump &&
                    this.currentAnimation != AnimationType.MidAir && this.currentAnimation != AnimationType.PreFall &&
                    this.currentAnimation != AnimationType.Run && this.currentAnimation != AnimationType.Walk &&
                    this.currentAnimation != AnimationType.Attack_Jab && this.currentAnimation != AnimationType.Attack_Jab2 &&
                    this.currentAnimation != AnimationType.Attack_Jab3) {
                }
                else if (this.onGround) {
                    // On the ground, running gives a dash attack; otherwise a stick pushed beyond
                    // 0.1 picks forward tilt when its horizontal part dominates, else up or down
                    // tilt, and a neutral stick jabs.
                    if (this.currentAnimation == AnimationType.Run) attack_Dash();
                    else if (this.gps.ThumbSticks.Left.Length() > THUMBSTICK_THRESSHOLD_ATTACK) {
                        if (Math.Abs(this.gps.ThumbSticks.Left.X) > Math.Abs(this.gps.ThumbSticks.Left.Y)) attack_FTilt();
                        else if (this.gps.ThumbSticks.Left.Y > 0) attack_UTilt();
                        else attack_DTilt();
                    }
                    else attack_genericJab(); // only JabOne if first when directional state is accepted
                }
                else {
                    if (this.gps.ThumbSticks.Left.Length() > THUMBSTICK_THRESSHOLD_ATTACK) {
                        if (Math.Abs(this.gps.ThumbSticks.Left.X) > Math.Abs(this.gps.ThumbSticks.Left.Y)) {
                            // Aerial direction is judged against facing: pushing toward the facing
                            // side gives a forward air and pushing away gives a back air, so
                            // facing left with stick X 0.9 gives BAir.
                            if (this.facingRight && this.gps.ThumbSticks.Left.X > 0 ||
                                !this.facingRight && this.gps.ThumbSticks.Left.X < 0) attack_FAir();

                            else attack_BAir();
                        }
                        else {
                            if (this.gps.ThumbSticks.Left.Y > 0) attack_UAir();
                            else attack_DAir();
                        }
                    }
                    else attack_NAir(); // only first in combo
                }
            }


            // handle Y attack
            if (this.gps.Buttons.Y == ButtonState.Pressed && this.pgps.Buttons.Y != ButtonState.Pressed) {
                // Unlike X attacks, Y attacks cannot start from the jab states.
                if (this.currentAnimation != AnimationType.Idle && this.currentAnimation != AnimationType.Bored &&
                    this.currentAnimation != AnimationType.Fall && this.currentAnimation != AnimationType.Jump &&
                    this.currentAnimation != AnimationType.MidAir && this.currentAnimation != AnimationType.PreFall &&
                    this.currentAnimation != AnimationType.Run && this.currentAnimation != AnimationType.Walk) {
                }
                else if (this.onGround) {
                    // There is no dead zone on the ground: the vertical part must strictly
                    // dominate for an up or down smash, so a neutral stick of (0, 0) ties and
                    // gives a forward smash.
                    if (Math.Abs(this.gps.ThumbSticks.Left.X) < Math.Abs(this.gps.ThumbSticks.Left.Y)) {
                        if (this.gps.ThumbSticks.Left.Y > 0) attack_USmash();
                        else attack_DSmash();

                    }
                    else attack_FSmash();
                }
                else {
                    if (this.gps.ThumbSticks.Left.Length() > THUMBSTICK_THRESSHOLD_ATTACK) {
                        if (Math.Abs(this.gps.ThumbSticks.Left.X) > Math.Abs(this.gps.ThumbSticks.Left.Y)) {
                            if (this.facingRight && this.gps.ThumbSticks.Left.X > 0 ||
                                !this.facingRight && this.gps.ThumbSticks.Left.X < 0) attack_FAir();

                            else attack_BAir();
                        }
                        else {
                            if (this.gps.ThumbSticks.Left.Y > 0) attack_UAir();
                            else attack_DAir();
                        }
                    }
                    else attack_NAir();
                }
            }

            #endregion

            #region dodges

            // handle left dodge
            if (this.gps.Buttons.LeftShoulder == ButtonState.Pressed &&
                this.pgps.Buttons.LeftShoulder != ButtonState.Pressed ||
                this.gps.Triggers.Left >= 0.5f && this.pgps.Triggers.Left < 0.5f) {
                // Reached on a shoulder press or on the trigger crossing 0.5 upward; dodging uses
                // the same state gate as jumping.
                if (this.currentAnimation != AnimationType.Idle && this.currentAnimation != AnimationType.Bored &&
                    this.currentAnimation != AnimationType.Walk && this.currentAnimation != AnimationType.Run &&
                    this.currentAnimation != AnimationType.Jump && this.currentAnimation != AnimationType.MidAir &&
                    this.currentAnimation != AnimationType.PreFall && this.currentAnimation != AnimationType.Fall) {
                }
                else { dodge(false); }
            }
            // handle right dodge
            if (this.gps.Buttons.RightShoulder == ButtonState.Pressed &&
                this.pgps.Buttons.RightShoulder != ButtonState.Pressed ||
                this.gps.Triggers.Right >= 0.5f && this.pgps.Triggers.Right < 0.5f) {
                if (this.currentAnimation != AnimationType.Idle && this.currentAnimation != AnimationType.Bored &&
                    this.currentAnimation != AnimationType.Walk && this.currentAnimation != AnimationType.Run &&
                    this.currentAnimation != AnimationType.Jump && this.currentAnimation != AnimationType.MidAir &&
                    this.currentAnimation != AnimationType.PreFall && this.currentAnimation != AnimationType.Fall) {
                }
                else { dodge(true); }
            }

            #endregion

            #region taunts

            // Any newly pressed D-pad direction taunts, but only from Idle or Bored.
            if (this.gps.DPad.Up == ButtonState.Pressed && this.pgps.DPad.Up != ButtonState.Pressed ||
                this.gps.DPad.Down == ButtonState.Pressed && this.pgps.DPad.Down != ButtonState.Pressed ||
                this.gps.DPad.Left == ButtonState.Pressed && this.pgps.DPad.Left != ButtonState.Pressed ||
                this.gps.DPad.Right == ButtonState.Pressed && this.pgps.DPad.Right != ButtonState.Pressed) {
                if (this.currentAnimation != AnimationType.Idle && this.currentAnimation != AnimationType.Bored) {
                }
                else {
                    taunt();
                }
            }

            #endregion

        }

        /// <summary>
        /// Per-frame bookkeeping for the normal branch of Update; an override that does not call
        /// this one loses the invincibility countdown, the kill-credit expiry and the
        /// facing-to-rotation update.
        /// </summary>
        protected virtual void uniquePlayerBehaviour(GameTime gameTime) {

            // respawn shimmer
            if (this.invincibilityTimer > 0) {
                this.invincibilityTimer -= gameTime.ElapsedGameTime.Milliseconds;
                this.invincibilitySparkleTimer += gameTime.ElapsedGameTime.Milliseconds;
                // A sparkle spawns each time 66 ms have accumulated, at a random point within the
                // player's bounds, at Z 8.
                if (this.invincibilitySparkleTimer >= (int)(1000f / Player.SPARKLES_PER_SEC)) {
                    this.invincibilitySparkleTimer = 0;
                    MIRIZOParticleEngine3D.GetInstance().MakeParticle(new Vector3(Game1.RandomNumber.Next((int)this.MinX - 2, (int)MaxX) + 2, Game1.RandomNumber.Next((int)this.MinY, (int)this.MaxY), 8),
                        Game1.RandomNumber.Next(2, 10), Vector3.Zero, Game1.RandomNumber.Next(50, 100), 1f, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), MathHelper.ToRadians(8), 1f, 0, 3);
                }
            }

            // last damaged by timer
            if (this.lastDamagedByTimer > 0) {
                this.lastDamagedByTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (this.lastDamagedByTimer <= 0) {
                    this.lastDamagedByTimer = 0;
                    this.lastDamagedBy = -1;
                }
            }

            // Facing right means a yaw of -90 degrees and facing left +90; updateTransforms reads
            // the result.
            if (this.facingRight) this.rotationY = MathHelper.ToRadians(-90);
            else this.rotationY = MathHelper.ToRadians(90);

        }

        /// <summary>
        /// The delay is given in frames and stored in milliseconds at 16.666666 ms per frame,
        /// truncated, so 6 frames give 99 ms. A free slot is taken and reset before the inputs are
        /// checked, so a negative delay, or an action with neither sound nor velocity, leaves the
        /// slot free and queues nothing.
        /// </summary>
        protected void AddDelayedAction(int delayInFrames, string soundName, Vector2? velocityAdjustment) {
            delayedAction newDA = findInactiveAction();
            newDA.Reset();
            if (delayInFrames < 0 || soundName == null && velocityAdjustment == null) return;
            newDA.DelayTime = (int)(delayInFrames * 16.666666f);
            if (soundName != null) newDA.SoundName = soundName;
            if (velocityAdjustment != null) newDA.VelocityAdjustment = (Vector2)velocityAdjustment;
        }
        private delayedAction findInactiveAction() {
            foreach (delayedAction da in this.delayedActionsList) {
                if (da.DelayTime < 0) return da;
            }
            // else, generate one because it did not exist
            delayedAction newDa = new delayedAction();
            this.delayedActionsList.Add(newDa);
            return newDa;
        }
        protected void clearAllDelayedActions() {
            foreach (delayedAction da in delayedActionsList) da.Reset();
        }
        /// <summary>
        /// Each armed action counts down by the elapsed milliseconds and fires once when it drops
        /// below 0, then stays negative and becomes free; a delay of 0 fires on the next update
        /// whose elapsed time is nonzero. This runs only in the normal branch of Update, and any
        /// animation switch cancels pending actions.
        /// </summary>
        private void updateDelayedActions(GameTime gameTime) {
            foreach (delayedAction da in this.delayedActionsList) {
                if (da.DelayTime < 0) continue;

                da.DelayTime -= gameTime.ElapsedGameTime.Milliseconds;

                if (da.DelayTime < 0) {
                    if (da.SoundName != null && da.SoundName != "") {
                        MIRIZOAudioEngine.GetInstance().PlaySound(da.SoundName);
                    }
                    if (da.VelocityAdjustment != Vector2.Zero) this.velocity += new Vector3(da.VelocityAdjustment.X, da.VelocityAdjustment.Y, 0);
                }
            }
        }

        protected virtual void taunt() {
            playAnimation(AnimationType.Taunt);
        }

        /// <summary>
        /// Uses up one jump and replaces vertical velocity with JUMP_POWER; the dust particle
        /// differs between ground and air jumps. With no jumps left, the press does nothing.
        /// </summary>
        protected virtual void jump() {
            if (this.jumpsLeft > 0) {
                this.velocity.Y = this.JUMP_POWER;

                if (onGround)
                    MIRIZOParticleEngine3D.GetInstance().MakeParticle(new Vector3(this.Center.X, this.MinY, 0), 12,
                        Vector3.Zero, 0, 0.8f, 0.05f, MathHelper.ToRadians(90), 0, 1.01f, 1, 1);
                else MIRIZOParticleEngine3D.GetInstance().MakeParticle(new Vector3(this.Center.X, this.MinY, 0), 12,
                        Vector3.Zero, 0, 0.5f, 0.025f, MathHelper.ToRadians(90), 0, 1.01f, 0, 1);


                MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_med");
                this.playAnimation(AnimationType.Jump);
                this.jumpsLeft--;
            }
        }
        /// <summary>
        /// Dodges set horizontal speed directly and turn the character to face away from the
        /// motion: dodging right sets velocity.X to 3.5 and facingRight to false. An air dodge
        /// keeps 0.6 of that speed, 2.1, and is invincible for its whole clip (see IsInvincible).
        /// </summary>
        protected virtual void dodge(bool dodgeRight) {
            if (dodgeRight) {
                this.velocity.X = DODGE_SPEED;
                this.facingRight = false;

            }
            else {
                this.velocity.X = -DODGE_SPEED;
                this.facingRight = true;
            }


            MIRIZOAudioEngine.GetInstance().PlaySound("swoosh_low");
            if (this.onGround) {
                playAnimation(AnimationType.GroundDodge);
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(new Vector3(this.Center.X, this.MinY, 0), 12,
                        Vector3.Zero, 0, 0.8f, 0.05f, MathHelper.ToRadians(90), 0, 1.01f, 1, 1);

            }
            else {
                playAnimation(AnimationType.AirDodge);
                this.velocity.X *= HELPLESS_FALL_CONTROL;
            }

        }

        /// <summary>
        /// Pressing X during Jab moves on to Jab2; from any other allowed state, including Jab2 and
        /// Jab3, the chain restarts at Jab.
        /// </summary>
        protected virtual void attack_genericJab() {
            // Jab1
            if (this.currentAnimation == AnimationType.Attack_Jab)
                this.attack_JabTwo();
            // Jab2
            else this.attack_JabOne();
        }
        protected virtual void attack_JabOne() {
            playAnimation(AnimationType.Attack_Jab);
        }
        protected virtual void attack_JabTwo() {
            playAnimation(AnimationType.Attack_Jab2);
        }
        protected virtual void attack_JabThree() {
            playAnimation(AnimationType.Attack_Jab3);
        }

        protected virtual void attack_Dash() {
            playAnimation(AnimationType.Attack_Dash);
        }
        /// <summary>
        /// Forward tilt first turns toward the stick's side, so facing is settled before any attack
        /// spheres are added.
        /// </summary>
        protected virtual void attack_FTilt() {
            if (this.gps.ThumbSticks.Left.X > 0) this.facingRight = true;
            else this.facingRight = false;
            playAnimation(AnimationType.Attack_FTilt);
        }
        protected virtual void attack_UTilt() {
            playAnimation(AnimationType.Attack_UTilt);
        }
        protected virtual void attack_DTilt() {
            playAnimation(AnimationType.Attack_DTilt);
        }
        protected virtual void attack_FSmash() {
            playAnimation(AnimationType.Attack_FSmash);
        }
        protected virtual void attack_USmash() {
            playAnimation(AnimationType.Attack_USmash);
        }
        protected virtual void attack_DSmash() {
            playAnimation(AnimationType.Attack_DSmash);
        }
        protected virtual void attack_NAir() {
            playAnimation(AnimationType.Attack_NAir);
        }
        protected virtual void attack_FAir() {
            playAnimation(AnimationType.Attack_FAir);
        }
        protected virtual void attack_UAir() {
            playAnimation(AnimationType.Attack_UAir);
        }
        protected virtual void attack_DAir() {
            playAnimation(AnimationType.Attack_DAir);
        }
        protected virtual void attack_BAir() {
            playAnimation(AnimationType.Attack_BAir);
        }

        #endregion

        #region special behaviors (volume handling, etc)

        /// <summary>
        /// Adjusts the push-out vector by what was hit before the base collision response: another
        /// player pushes back only 10 percent horizontally, so (4, 2, 0) becomes (0.4, 0, 0) and
        /// characters can overlap.
        /// </summary>
        protected override void onCollision(Entity3D other, Vector3 adjVector) {
            if (other is Player) {
                adjVector.X *= 0.1f;
                adjVector.Y = 0;
                adjVector.Z = 0;
            }
            if (other is BlockingVolume) {
                // Edge blockers stop only the listed grounded actions, and only horizontally; in
                // every other state they are ignored entirely, by returning before the base
                // response.
                if (other is BlockingVolume_EdgeBlocker) {
                    if (this.currentAnimation == AnimationType.Attack_Dash ||
                        this.currentAnimation == AnimationType.GroundDodge ||
                        this.currentAnimation == AnimationType.Attack_USmash ||
                        this.currentAnimation == AnimationType.Attack_UTilt ||
                        this.currentAnimation == AnimationType.Attack_FSmash ||
                        this.currentAnimation == AnimationType.Attack_FTilt ||
                        this.currentAnimation == AnimationType.Attack_DSmash ||
                        this.currentAnimation == AnimationType.Attack_DTilt
                        ) adjVector = new Vector3(adjVector.X, 0, 0);

                    else return;
                }
                else if (other is BlockingVolume_SemiSolid) {
                    // A semi-solid platform catches the player only when the feet are not below
                    // its bottom, the player is not rising and no fall-through window is open;
                    // otherwise the player passes through. A cloud must also be solid, and it is
                    // told that a player is standing on it.
                    if (this.MinY < other.MinY) return;
                    if (this.velocity.Y > 0) return;
                    if (this.fallThroughTimer > 0) return;

                    if (other is BlockingVolume_SemiSolid_Cloud) {
                        if (((BlockingVolume_SemiSolid_Cloud)other).IsSolid == false) return;
                        ((BlockingVolume_SemiSolid_Cloud)other).AlertCloud_PlayerIsStandingOnYou();
                    }
                }
                else if (other is BlockingVolume_HazardVolume) {
                    // Hazards launch along their set vector or, when it is zero, along the
                    // push-out direction turned by a random angle; the player is moved out and
                    // takes 20 damage with knockback 4.5. The shared ID "Environment" limits
                    // hazard damage to once per 400 ms, and the base response is skipped.
                    Vector2 kbVector = ((BlockingVolume_HazardVolume)other).LaunchVector;
                    if (kbVector == Vector2.Zero) {
                        kbVector = MIRIZOUtility.SafeNormalizeVector2(new Vector2(adjVector.X, adjVector.Y));
                        kbVector = Vector2.Transform(kbVector, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2(-25, 25))));
                    }

                    this.Move(adjVector);
                    this.TakeEnvironmentalDamage(20, 4.5f, kbVector, "Environment");
                    return;

                }
                // When a falling player lands on a block, it is carried along with the block's
                // horizontal velocity and takes the block's downward velocity, or a small -0.1, in
                // place of its fall speed.
                if (adjVector.Y > 0 && this.velocity.Y < 0) {
                    if (other.Velocity.X != 0) this.Move(new Vector3(other.Velocity.X, 0, 0));
                    if (other.Velocity.Y < 0) this.velocity.Y = other.Velocity.Y;
                    else this.velocity.Y = -0.1f;
                }
            }

            base.onCollision(other, adjVector);
        }

        #endregion

        public int InvincibilityTimer {
            get { return this.invincibilityTimer; }
        }

        /// <summary>
        /// True during respawn invincibility, for a whole air dodge, or for the first 333 ms of a
        /// ground dodge.
        /// </summary>
        public virtual bool IsInvincible() {
            if (this.InvincibilityTimer > 0) return true;
            else if (this.currentAnimation == AnimationType.AirDodge) return true;
            else if (this.currentAnimation == AnimationType.GroundDodge &&
                this.AnimationPlayer.CurrentTime.Milliseconds < 333.33333f) return true;
            return false;
        }

        /// <summary>
        /// Member names double as clip keys: playAnimation looks clips up by ToString(), so
        /// renaming a member needs the model's clip renamed to match, or that animation stops
        /// playing.
        /// </summary>
        public enum AnimationType {
            Idle, Walk, Run, Jump, MidAir, PreFall, Fall,
            FallHelpless, Land, Hurt1, Hurt2, Flying, Tumble,
            Attack_Jab, Attack_Jab2, Attack_Jab3, Attack_Dash, Attack_FTilt,
            Attack_FSmash, Attack_UTilt, Attack_USmash, Attack_DTilt,
            Attack_DSmash, Attack_NAir, Attack_FAir, Attack_UAir,
            Attack_DAir, Attack_BAir, GroundDodge,
            AirDodge, Bored, Taunt, Victory, Defeat
        };

        /// <summary>
        /// One entry in the hit registry: LifeSpan counts down in milliseconds, and -100 marks a
        /// free entry.
        /// </summary>
        private class attackInfo {
            public int LifeSpan = -100;
            public string AttackID = "";
            public void Reset() {
                this.LifeSpan = -100;
                this.AttackID = "";
            }
        }

        /// <summary>
        /// One queued effect: DelayTime counts down in milliseconds with -100 marking a free entry;
        /// when it fires, the sound plays if one is named and the velocity adjustment is added if
        /// it is nonzero.
        /// </summary>
        private class delayedAction {
            public int DelayTime = -100;
            public string SoundName = "";
            public Vector2 VelocityAdjustment = Vector2.Zero;
            public void Reset() {
                this.DelayTime = -100;
                this.SoundName = "";
                this.VelocityAdjustment = Vector2.Zero;
            }
        }
    }


}
