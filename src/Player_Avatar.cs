/*
 * Drives a player drawn as a gamer avatar. The avatar description is fetched from the signed-in
 * profile asynchronously, or made at random, and wrapped in a renderer. That renderer is animated
 * from an array of custom animations indexed by AnimationType. updateAnimations advances the
 * current clip and stores its bone transforms; Draw renders them, and updateBoundingSpheres turns
 * them into world-space bone matrices for the collision and attack spheres. Until the renderer
 * exists and reports Ready, Draw uses a preset animation and the spheres keep their previous bone
 * data. MenuUpdate runs the same chain with a caller-supplied camera and a larger scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using BRALEZA.Misc_Functions;
using Avatar_Rumble_2.FastCollision;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace Avatar_Rumble_2
{
    public abstract class Player_Avatar : Player
    {
        protected Texture2D avatarIcon;

        protected AvatarRenderer avatarModel;
        public AvatarAnimation AvatarAnimation;
        private AvatarDescription avatarDescription;
        /// <summary>
        /// Indexed by (int)AnimationType. playAnimation ignores indices past the end and null
        /// slots.
        /// </summary>
        protected IAvatarAnimation[] customAnimations;
        /// <summary>
        /// Null until the first update with a Ready renderer. Once set, Draw uses it in place of
        /// the preset AvatarAnimation.
        /// </summary>
        protected IList<Matrix> currentBoneTransforms;
        /// <summary>
        /// BonesToWorldSpace writes into this by index, so it must already hold
        /// AvatarRenderer.BoneCount entries.
        /// </summary>
        protected List<Matrix> bonesWorldSpace;
        protected AvatarExpression customExpression = new AvatarExpression();

        #region Constructor
        public Player_Avatar()
            : base()
        {
            // This preset supplies the bones and expression Draw uses until custom transforms
            // exist.
            AvatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            center = new Vector3(0.0f, 20.0f, 0.0f); // for menu
        }
        #endregion

        #region Monogame/XNA Standard Methods
        public override void Initialize()
        {
            
            base.Initialize();
        }

        protected override void loadContent()
        {
            
            base.loadContent();
        }

        #endregion

        #region Match Methods

        public override bool IsInvincible()
        {
            // A ground dodge protects only during its first third of a second. At 200 ms into the
            // clip this returns true; at 400 ms it returns false, unless the timer is still
            // running.
            if (InvincibilityTimer > 0)
                return true;
            else if (currentAnimation == AnimationType.AirDodge)
                return true;
            else if (currentAnimation == AnimationType.GroundDodge && customAnimations[(int)currentAnimation].CurrentPosition.TotalMilliseconds < (1000.0 / 3.0))
                return true;
            else
                return false;
        }
        #endregion

        #region Update and draw methods

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        protected override void updateTransforms()
        {
            // The translation uses MinY instead of center.Y, so the model's origin sits on the
            // bottom of the player's bounds.
            this.transforms = Matrix.CreateScale(10.0f) * Matrix.CreateRotationY(RotationY) * Matrix.CreateTranslation(new Vector3(center.X, MinY, center.Z));
        }
        
        public override void Draw()
        {
            if (avatarModel != null)
            {
                if (currentBoneTransforms != null) //overwrite the current function
                    avatarModel.Draw(currentBoneTransforms, customExpression);
                else
                    avatarModel.Draw(AvatarAnimation.BoneTransforms, AvatarAnimation.Expression);
            }

            if (DEBUG_DRAW_COLLISION_SPHERES)
                this.drawBoundingSpheres();
            if (DEBUG_DRAW_ATTACK_SPHERES)
                this.drawAttackSpheres();
            if (DEBUG_DRAW_HITBOX)
                DrawCollisionObjects();
        }

        public override void DrawHUD(SpriteBatch spriteBatch)
        {
            if (avatarIcon == null)
            {
                base.DrawHUD(spriteBatch);
            }
            else
            {
                Color healthBarColour = Color.White;
                // At 70% of MAX_HEALTH or more the bar is green, at 30% or more it is yellow, and
                // below that it is red. Both comparisons are inclusive.
                if (this.Health >= Game1.MAX_HEALTH * 0.7f)
                    healthBarColour = new Color(13, 212, 53);
                else if (this.Health >= Game1.MAX_HEALTH * 0.3f)
                    healthBarColour = new Color(211, 212, 13);
                else
                    healthBarColour = new Color(212, 53, 13);

                spriteBatch.Draw(avatarIcon, PlayerIconRectangle_ScreenSpace, new Color(255, 255, 255, 160));
                spriteBatch.Draw(hudTexture, new Vector2(PlayerIconRectangle_ScreenSpace.Left, PlayerIconRectangle_ScreenSpace.Top), null, Color.White); 

                // The bar width scales linearly to 160 px. For example, if MAX_HEALTH is 100 and
                // Health is 25, the width is 40 px.
                spriteBatch.Draw(Game1.EmptyTexture, new Rectangle(PlayerIconRectangle_ScreenSpace.X + 72, PlayerIconRectangle_ScreenSpace.Y + 68, (int)((float)Health / (float)Game1.MAX_HEALTH * 160.0f), 24), healthBarColour);

                // Four dark, translucent copies offset by 4 px diagonally, with the light copy
                // drawn last on top, outline the lives count.
                spriteBatch.DrawString(hudFont, "x" + Lives.ToString(), new Vector2(PlayerIconRectangle_ScreenSpace.X + 87 - 4, PlayerIconRectangle_ScreenSpace.Y - 4), new Color(0, 0, 0, 80));
                spriteBatch.DrawString(hudFont, "x" + Lives.ToString(), new Vector2(PlayerIconRectangle_ScreenSpace.X + 87 - 4, PlayerIconRectangle_ScreenSpace.Y + 4), new Color(0, 0, 0, 80));
                spriteBatch.DrawString(hudFont, "x" + Lives.ToString(), new Vector2(PlayerIconRectangle_ScreenSpace.X + 87 + 4, PlayerIconRectangle_ScreenSpace.Y - 4), new Color(0, 0, 0, 80));
                spriteBatch.DrawString(hudFont, "x" + Lives.ToString(), new Vector2(PlayerIconRectangle_ScreenSpace.X + 87 + 4, PlayerIconRectangle_ScreenSpace.Y + 4), new Color(0, 0, 0, 80));
                spriteBatch.DrawString(hudFont, "x" + Lives.ToString(), new Vector2(PlayerIconRectangle_ScreenSpace.X + 87, PlayerIconRectangle_ScreenSpace.Y), new Color(224, 224, 224));
            }
        }
        public AvatarRenderer AvatarModel
        {
            get { return avatarModel; }
        }

        public void SetAvatarModel(AvatarRenderer avatarModel)
        {
            this.avatarModel = avatarModel;
        }
        public void LoadAvatar(bool forceRandom)
        {
            // Disposes any existing renderer first, so a reload never leaves two renderers alive.
            UnloadAvatar();
            SignedInGamer gamer = Gamer.SignedInGamers[ControllingPlayer];

            if( gamer != null && !forceRandom)
            {
               
                // Asynchronous: avatarModel stays null until LoadAvatarDescription runs.
                // updateAnimations returns early until then. avatarIcon is not touched on this
                // path.
                AvatarDescription.BeginGetFromGamer(gamer, LoadAvatarDescription, null);
            }
            else
            {
                
                LoadRandomAvatar();
                avatarIcon = null;
            }


        }

        public void LoadAvatarIcon()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[ControllingPlayer];

            
            if (gamer != null)
            {
                // The using block disposes the picture stream once the texture has been created
                // from it.
                using (System.IO.Stream iconStream = gamer.GetProfile().GetGamerPicture())
                    avatarIcon = Texture2D.FromStream(Game1.Instance.GraphicsDevice, iconStream);
           
            }
            else avatarIcon = null;
            
        }

        private void LoadAvatarDescription(IAsyncResult result)
        {
            


            // Completes the request started in LoadAvatar. An invalid description falls back to a
            // random avatar, so a renderer is still created.
            avatarDescription = AvatarDescription.EndGetFromGamer(result);
            if (avatarDescription.IsValid)
            {
                avatarModel = new AvatarRenderer(avatarDescription);
            }
            else
            {
                LoadRandomAvatar();
            }


        }

        private void LoadRandomAvatar()
        {
            avatarDescription = AvatarDescription.CreateRandom();
            avatarModel = new AvatarRenderer(avatarDescription);
        }

        private void UnloadAvatar()
        {
            // The description is cleared only when a renderer existed.
            if (avatarModel != null)
            {
                avatarModel.Dispose();
                avatarModel = null;
                avatarDescription = null;
            }
        }


        protected override void loadAnimationContent()
        {
        }

      

        protected override void playAnimation(AnimationType newAnim)
        {
            // Requesting the animation already playing does nothing, so a caller can ask for it
            // every frame without rewinding it.
            if (currentAnimation == newAnim)
                return;


            // The range check and null check both come before any side effect, so a rejected
            // request leaves delayed actions and attacks untouched.
            if (customAnimations.Length <= (int)newAnim)
                return;


            if (customAnimations[(int)newAnim] == null)
                return;


            // Pending actions and attack state from the old animation are dropped before the new
            // one starts from zero.
            clearAllDelayedActions();

            ResetAttacks();


            customAnimations[(int)newAnim].CurrentPosition = TimeSpan.Zero;
            currentAnimation = newAnim;
        }

        /// <summary>
        /// Updates the animation that is currently playing
        /// </summary>
        protected override void updateAnimations(GameTime gameTime)
        {
            if (avatarModel == null)
                return;

            // Take the view transform values from the camera and make them
            // available to the renderer.
            avatarModel.World = transforms;
            avatarModel.Projection = Game1.Camera.ProjectionMatrix;
            avatarModel.View = Game1.Camera.ViewMatrix;

            // Set the lighting for the model.
            avatarModel.AmbientLightColor = new Vector3(0.5f, 0.5f, 0.75f);
            avatarModel.LightColor = new Vector3(0.7f, 0.7f, 0.95f);
            avatarModel.LightDirection = new Vector3(0.25f, 0.75f, 1.0f);


            // Transitions run before the clip advances, so the clip updated below is the one
            // chosen this frame.
            updateAnimationTransitions(gameTime);

            if(avatarModel.State == AvatarRendererState.Ready)
            {
                // The true argument loops the clip. Its bone transforms are refreshed only while
                // the renderer is Ready.
                customAnimations[(int)currentAnimation].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = customAnimations[(int)currentAnimation].BoneTransforms;
            }

           


        }

        protected override bool isCurrentAnimationOver(GameTime gameTime)
        {
            // Looks one frame ahead. At position 950 ms with a length of 1000 ms and 60 ms
            // elapsed, 1010 >= 1000, so the animation counts as over this frame.
            return customAnimations[(int)currentAnimation].CurrentPosition + gameTime.ElapsedGameTime >= customAnimations[(int)currentAnimation].Length;
        }
        #endregion


        /// <summary>
        /// Each bone's world matrix is its animation pose times its bind pose times its parent's
        /// world matrix. Root bones (parent -1) use the renderer's World. The parent entry is read
        /// from boneToUpdate, so each parent must come before its children in bone order.
        /// </summary>
        private void BonesToWorldSpace(AvatarRenderer renderer, IList<Matrix> boneTransforms,
                               List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;
            IList<Matrix> animationPose = boneTransforms;
            IList<Int32> skeletonHierarchy = renderer.ParentBones;

            for (int i = 0; i < AvatarRenderer.BoneCount; ++i)
            {
                Matrix parentbone = (skeletonHierarchy[i] != -1)
                                               ? boneToUpdate[skeletonHierarchy[i]]
                                               : renderer.World;

                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(animationPose[i], bindPose[i]), parentbone);
            }
        }

        protected override void updateBoundingSpheres(GameTime gameTime)
        {
            
            // While the renderer is missing or not Ready, the spheres below update against the
            // previous contents of bonesWorldSpace.
            if (avatarModel != null && avatarModel.State == AvatarRendererState.Ready)
            {
                

                BonesToWorldSpace(avatarModel, currentBoneTransforms, bonesWorldSpace);
            }

            foreach (CollisionSphere_Player sphere in (sphereCollection_Player))
                sphere.Update(bonesWorldSpace, gameTime);
            // Attack spheres are updated only while Alive. Player spheres are always updated.
            foreach (CollisionSphere_Attack sphere in sphereCollection_Attack)
                if (sphere.Alive)
                    sphere.Update(bonesWorldSpace, gameTime);
        }

        #region Menu Methods

        public override void MenuUpdate(Matrix nonScaledTransforms, Camera3D camera, int animation, GameTime gameTime)
        {
            // The menu uses scale 15 instead of 10, turns the model 180 degrees about Y, and
            // applies the caller's transforms last.
            this.transforms = Matrix.CreateScale(15.0f) * Matrix.CreateRotationY(MathHelper.ToRadians(180.0f)) * nonScaledTransforms;



            // Repeated calls with the same index leave the clip running, because playAnimation
            // ignores the current animation.
            playAnimation((AnimationType)animation);


            if (avatarModel != null)
            {
                avatarModel.World = transforms;
                avatarModel.Projection = camera.ProjectionMatrix;
                avatarModel.View = camera.ViewMatrix;
                avatarModel.AmbientLightColor = new Vector3(0.5f, 0.5f, 0.75f);
                avatarModel.LightColor = new Vector3(0.7f, 0.7f, 0.95f);
                avatarModel.LightDirection = new Vector3(0.25f, 0.75f, 1.0f);

                updateAnimationTransitions(gameTime);

                if (avatarModel.State == AvatarRendererState.Ready)
                {
                    customAnimations[(int)currentAnimation].Update(gameTime.ElapsedGameTime, true);
                    currentBoneTransforms = customAnimations[(int)currentAnimation].BoneTransforms;
                }
            }
            // Runs even when avatarModel is null; the spheres then use the existing bone data.
            updateBoundingSpheres(gameTime);
        }

        public override void PrepareForMatch()
        {
            // The gamer picture is loaded before the base preparation runs. With no signed-in
            // gamer, the icon is null and DrawHUD uses the base HUD.
            LoadAvatarIcon();
            base.PrepareForMatch();
        }
        #endregion
    }
}
