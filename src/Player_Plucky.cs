/*
 * A player drawn with a regular content model and texture rather than an avatar. Its size is set
 * before base initialization, and its own collision spheres are registered ahead of anything
 * base.populateCollisionSpheres adds.
 */
using BRALEZA.Misc_Functions;
using Microsoft.Xna.Framework;
using Avatar_Rumble_2.FastCollision;
using Avatar_Rumble_2.BRALEZA;

namespace Avatar_Rumble_2
{
    public class Player_Plucky : Player
    {
        #region Constructor
       

        public Player_Plucky()
            : base()
        {
           
        }

        #endregion

        #region Monogame/XNA Standard Methods
        public override void Initialize()
        {
            // Set before base.Initialize so the values are already in place when it runs.
            HEIGHT = 13.0f;
            WIDTH = 3.0f;
            base.Initialize();
        }

        protected override void loadContent()
        {
            // Both assets come from ContentDynamic and are assigned before base.loadContent runs.
            entityModel = Game1.Instance.ContentDynamic.Load<Microsoft.Xna.Framework.Graphics.Model>("Debug/Plucky");
            entityTexture = Game1.Instance.ContentDynamic.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Debug/playerUV");
            base.loadContent();
        }
        #endregion

        #region Functionality Methods

        protected override void populateCollisionSpheres()
        {
            // Sixteen spheres are added, each with a float, a vector and a bone name.
            // ShoulderLeft, ShoulderRight, KneeLeft and KneeRight each appear twice with different
            // X values: 4 and 16 for the shoulders, 2 and 16 for the knees. Those names therefore
            // carry two spheres each.
            sphereCollection_Player.Add(new CollisionSphere_Player(3.0f, new Vector3(22.0f, 0.0f, 0.0f), "Head", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.5f, new Vector3(8.0f, 0.0f, 0.0f), "BackUpper", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(8.0f, 0.0f, 0.0f), "BackLower", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.5f, new Vector3(6.0f, 0.0f, 2.0f), "Backpack", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(4.0f, 0.0f, 0.0f), "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(4.0f, 0.0f, 0.0f), "ShoulderRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(16.0f, 0.0f, 0.0f), "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(16.0f, 0.0f, 0.0f), "ShoulderRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(10.0f, 0.0f, 0.0f), "ElbowLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.75f, new Vector3(10.0f, 0.0f, 0.0f), "ElbowRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.8f, new Vector3(4.0f, 0.0f, 0.0f), "HipLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.8f, new Vector3(4.0f, 0.0f, 0.0f), "HipRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.8f, new Vector3(2.0f, 0.0f, 0.0f), "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(0.8f, new Vector3(2.0f, 0.0f, 0.0f), "KneeRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(16.0f, 0.0f, 0.0f), "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(16.0f, 0.0f, 0.0f), "KneeRight", this));

            // Called last, so these spheres come before any the base adds to
            // sphereCollection_Player.
            base.populateCollisionSpheres();
        }

        #endregion
    }
}
