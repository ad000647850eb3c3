/*
 * Draws models with two shared shader effects: a rim-light effect with Common_SkinnedRimLit,
 * Common_RimLit, Common and Unlit techniques, and a flat-colour collision effect. Both effects are
 * static fields loaded in the private constructor, so GetInstance must run once before any static
 * Update or draw method reads them. Update writes the camera direction and view-projection into
 * the rim-light effect. Each rim-light draw then sets only the technique, World or Bones, and
 * Texture, assigns that effect to every mesh part and draws. DrawCollisionModel and DrawModel take
 * view and projection straight from Game1.Camera instead.
 */
namespace Avatar_Rumble_2
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Net;
	using Microsoft.Xna.Framework.Media;
	using System.IO.IsolatedStorage;
	
	/// <summary>
	/// Holds no per-instance state; the single instance exists only so the effect loading runs
	/// once.
	/// </summary>
	class MIRIZO3DRenderHelper
	{
		// Singleton:
		private static MIRIZO3DRenderHelper instance;
		public static MIRIZO3DRenderHelper GetInstance() 
		{
            if (instance == null)
				instance = new MIRIZO3DRenderHelper(); 
			return instance;
		}
		
		/// <summary>
		/// Shared by every caller. Parameter values persist between draws, so each draw method must
		/// set every per-model parameter it relies on.
		/// </summary>
		private static Effect skinnedModelEffect;
        private static Effect collisionModelEffect;

		private MIRIZO3DRenderHelper()
		{
			customLoadContent();
		}

		private void customLoadContent()
		{
            collisionModelEffect = Game1.Instance.Content.Load<Effect>("Shaders/CollisionModel");

			skinnedModelEffect = Game1.Instance.Content.Load<Effect>("Shaders/SkinnedRimLight");
			// Lighting constants are set once at load; neither Update nor the draw methods change
			// them.
			skinnedModelEffect.Parameters["AmbientColor"].SetValue(new Vector4(0.75f, 0.75f, 0.75f, 1));
			skinnedModelEffect.Parameters["AmbientIntensity"].SetValue(0.6f);
			skinnedModelEffect.Parameters["DiffuseLightDirection"].SetValue(new Vector3(1, -1, 1));
			skinnedModelEffect.Parameters["DiffuseColor"].SetValue(new Vector4(0.85f, 0.85f, 0.85f, 1));
			skinnedModelEffect.Parameters["DiffuseIntensity"].SetValue(0.4f);
			skinnedModelEffect.Parameters["RimColor"].SetValue(new Vector4(0.6f, 0.75f, 0.5f, 1));
			skinnedModelEffect.Parameters["RimIntensity"].SetValue(0.8f);
		}

		public static void Update()
		{
			// The forward vector is negated so the parameter points back toward the camera. The
			// combined matrix is stored once here, not per draw, so rim-lit draws use whatever
			// camera state the last Update call saw.
			skinnedModelEffect.Parameters["CameraDirection"].SetValue(-Game1.Camera.NormalizedForward);
			skinnedModelEffect.Parameters["ViewProjection"].SetValue(Game1.Camera.ViewMatrix * Game1.Camera.ProjectionMatrix);
		}

		/// <summary>
		/// Overload that takes the camera data from the caller instead of Game1.Camera and writes
		/// the same two parameters.
		/// </summary>
		public static void Update(Vector3 normalizedForward, Matrix viewProjection)
		{
			skinnedModelEffect.Parameters["CameraDirection"].SetValue(-normalizedForward);
			skinnedModelEffect.Parameters["ViewProjection"].SetValue(viewProjection);
		}

        public static void DrawCollisionModel(Model model, Vector3 position, Vector3 dimensions, Color color)
        {
            // Paints the whole model in one colour. Each mesh is placed by its bone transform,
            // then scaled by dimensions and moved to position. Setting part.Effect replaces the
            // model's own effects on those parts for later draws as well.
            collisionModelEffect.Parameters["Colour"].SetValue(color.ToVector4());

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            collisionModelEffect.Parameters["View"].SetValue(Game1.Camera.ViewMatrix);
            collisionModelEffect.Parameters["Projection"].SetValue(Game1.Camera.ProjectionMatrix);

            foreach (ModelMesh mesh in model.Meshes)
            {
                collisionModelEffect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * Matrix.CreateScale(dimensions) * Matrix.CreateTranslation(position));

                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = collisionModelEffect;

                mesh.Draw();
            }
        }
		/// <summary>
		/// Skinned path: the animation player's skin transforms go into Bones. No World is set
		/// here, so the effect keeps the World from its previous draw.
		/// </summary>
		public static void DrawSRLModel_SkinnedRimLight(Player player)
		{
			skinnedModelEffect.CurrentTechnique = skinnedModelEffect.Techniques["Common_SkinnedRimLit"];
			Matrix[] bones = player.AnimationPlayer.GetSkinTransforms();
			skinnedModelEffect.Parameters["Bones"].SetValue(bones);
			skinnedModelEffect.Parameters["Texture"].SetValue(player.EntityTexture);

			foreach (ModelMesh mesh in player.EntityModel.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = skinnedModelEffect;
				}
				mesh.Draw();
			}
		}
		public static void DrawSRLModel_RimLight(Player player)
		{
			skinnedModelEffect.CurrentTechnique = skinnedModelEffect.Techniques["Common_RimLit"];
			skinnedModelEffect.Parameters["World"].SetValue(player.Transforms);
            skinnedModelEffect.Parameters["Texture"].SetValue(player.EntityTexture);

			foreach (ModelMesh mesh in player.EntityModel.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = skinnedModelEffect;
				}
				mesh.Draw();
			}
		}
        /// <summary>
        /// Unlike DrawModel, the rim-light, Common and Unlit draws apply one World matrix to all
        /// meshes and ignore the model's bone transforms.
        /// </summary>
        public static void DrawSRLModel_RimLight(Model model, Matrix transforms, Texture2D texture)
        {
            skinnedModelEffect.CurrentTechnique = skinnedModelEffect.Techniques["Common_RimLit"];
            skinnedModelEffect.Parameters["World"].SetValue(transforms);
            skinnedModelEffect.Parameters["Texture"].SetValue(texture);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = skinnedModelEffect;
                }
                mesh.Draw();
            }
        }
		public static void DrawSRLModel_Basic(Player player)
		{
			skinnedModelEffect.CurrentTechnique = skinnedModelEffect.Techniques["Common"];
			skinnedModelEffect.Parameters["World"].SetValue(player.Transforms);
            skinnedModelEffect.Parameters["Texture"].SetValue(player.EntityTexture);

			foreach (ModelMesh mesh in player.EntityModel.Meshes)
			{
				foreach (ModelMeshPart part in mesh.MeshParts)
				{
					part.Effect = skinnedModelEffect;
				}
				mesh.Draw();
			}
		}
        public static void DrawSRLModel_Basic(Model model, Matrix transforms, Texture2D texture)
        {
            skinnedModelEffect.CurrentTechnique = skinnedModelEffect.Techniques["Common"];
            skinnedModelEffect.Parameters["World"].SetValue(transforms);
            skinnedModelEffect.Parameters["Texture"].SetValue(texture);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = skinnedModelEffect;
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// Same as DrawSRLModel_Basic except that it selects the Unlit technique.
        /// </summary>
        public static void DrawSRLModel_Unlit(Model model, Matrix transforms, Texture2D texture)
        {
            skinnedModelEffect.CurrentTechnique = skinnedModelEffect.Techniques["Unlit"];
            skinnedModelEffect.Parameters["World"].SetValue(transforms);
            skinnedModelEffect.Parameters["Texture"].SetValue(texture);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect = skinnedModelEffect;
                }
                mesh.Draw();
            }
        }

		/// <summary>
		/// Uses the model's own effects, cast to BasicEffect in the loop, so this cannot draw a
		/// model whose parts the methods above have switched to the shared effects. A null model
		/// draws nothing.
		/// </summary>
		public static void DrawModel(Model Model, Matrix transformation)
		{
			if (Model == null) // only true if we're testing some stuff
				return;
			Matrix[] transforms = new Matrix[Model.Bones.Count];
			Model.CopyAbsoluteBoneTransformsTo(transforms);
			foreach (ModelMesh mesh in Model.Meshes)
			{
				foreach (BasicEffect effect in mesh.Effects)
				{
					// The bone transform is applied first, then the caller's transformation, so
					// the whole model moves as one.
					effect.World = transforms[mesh.ParentBone.Index] * transformation;
					effect.View = Game1.Camera.ViewMatrix;
					effect.Projection = Game1.Camera.ProjectionMatrix;
				}
				mesh.Draw();
			}
		}
	}
}
