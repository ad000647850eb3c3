/*
 * Sets up one arena. The constructor sets its music key, blast lines, camera bounds and four spawn
 * points. loadContent pulls one texture and three models through ContentDynamic. populateLevel
 * asks the entity factory for three semi-solid platforms and a solid floor. Draw renders the three
 * models before calling base.Draw.
 */
namespace Avatar_Rumble_2{
public class Arena_VoxelBattlefield : Arena
	{
		private Microsoft.Xna.Framework.Graphics.Texture2D texture_arena;
		private Microsoft.Xna.Framework.Graphics.Model model_arena, model_clouds,model_skybox;

		public Arena_VoxelBattlefield() : base()
		{
			music = "Music_Grave";
			
			// The blast lines reach well past the camera bounds set below: ±165 against ±40 on X,
			// and down to -50 against -40 on Y.
			blastLine_MinX = -165; blastLine_MaxX = 165;
			blastLine_MinY = -50; blastLine_MaxY = 150;
			
			cameraBounds_MinX = -40; cameraBounds_MaxX = 40;
			cameraBounds_MinY = -40; cameraBounds_MaxY = 150;

			// Slots 0 to 3 are written after base() has run, so spawnLocations must already hold
			// at least four entries.
			spawnLocations[0] = new Microsoft.Xna.Framework.Vector2(-32,30);
			spawnLocations[1] = new Microsoft.Xna.Framework.Vector2(32,30);
			spawnLocations[2] = new Microsoft.Xna.Framework.Vector2(0,12);
			spawnLocations[3] = new Microsoft.Xna.Framework.Vector2(0,50);

		}

		protected override void loadContent()
		{
			texture_arena = Game1.Instance.ContentDynamic.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Arenas/VoxelBattlefield/voxelUVs");
			model_arena = Game1.Instance.ContentDynamic.Load<Microsoft.Xna.Framework.Graphics.Model>("Arenas/VoxelBattlefield/voxelBattlefield_arena");
			model_clouds = Game1.Instance.ContentDynamic.Load<Microsoft.Xna.Framework.Graphics.Model>("Arenas/VoxelBattlefield/voxelBattlefield_clouds");
			model_skybox = Game1.Instance.ContentDynamic.Load<Microsoft.Xna.Framework.Graphics.Model>("Arenas/VoxelBattlefield/voxelBattlefield_skybox");
		}

		protected override void populateLevel()
		{

			//Set Collision points

			MIRIZOEntityFactory.GetInstance().MakeBV_SemiSolid(new Microsoft.Xna.Framework.Vector2(0f,35f), 28f);
			
			MIRIZOEntityFactory.GetInstance().MakeBV_SemiSolid(new Microsoft.Xna.Framework.Vector2(-34f,16f), 28f);
			
			MIRIZOEntityFactory.GetInstance().MakeBV_SemiSolid(new Microsoft.Xna.Framework.Vector2(34f,16f), 28f);
			
			MIRIZOEntityFactory.GetInstance().MakeBV_Solid(new Microsoft.Xna.Framework.Vector2(0f,-5f), new Microsoft.Xna.Framework.Vector2(120f,10f));

		}

		public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
		{
			// Skybox, clouds and arena all use the identity world matrix and the one shared
			// texture, and all three are drawn before base.Draw.
			MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_skybox, Microsoft.Xna.Framework.Matrix.Identity, texture_arena);
			MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_clouds, Microsoft.Xna.Framework.Matrix.Identity, texture_arena);
			MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_arena, Microsoft.Xna.Framework.Matrix.Identity, texture_arena);
			
		
			base.Draw(spriteBatch);
		}
	}
}
