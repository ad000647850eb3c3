/*
 * Wryn fills in the parts of Player that vary per fighter: its size, its model and texture, and
 * its collision spheres. Each sphere takes a radius, an offset and a bone name. Each limb bone
 * gets two spheres, one at its origin and one further out along x. The left and right limbs repeat
 * the same offsets and radii, so only the bone name tells the sides apart.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Rumble_2 {
    // Wryn shares White's skeleton, so the collision spheres sit on the same bones.
    public class Player_Wryn : Player {
        public Player_Wryn() :
            base() {
        }

        public override void Initialize() {
            // The height and width are set before the base Initialize runs, so the base call works
            // with Wryn's values.
            HEIGHT = 16;
            WIDTH = 3;
            base.Initialize();
        }

        protected override void loadContent() {
            // Both assets are loaded through ContentDynamic rather than Content, and both are
            // assigned before base.loadContent runs.
            entityModel = Game1.Instance.ContentDynamic.Load<Model>("Debug/Wryn");
            entityTexture = Game1.Instance.ContentDynamic.Load<Texture2D>("Debug/wrynUVs");
            base.loadContent();
        }

        protected override void populateCollisionSpheres() {
            // The head sphere is the largest of all the spheres, with a radius of 2.5.
            sphereCollection_Player.Add(new CollisionSphere_Player(2.5f, new Vector3(23, -4, 0), "Head", this));

            // The two back spheres share an x of 12 and differ only in y (-4 and -2) and in radius
            // (1.75 and 1.25).
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(12, -4, 0), "BackUpper", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.25f, new Vector3(12, -2, 0), "BackLower", this));

            // Each arm bone gets two radius-1 spheres: the shoulder at x 0 and 16, the elbow at x
            // 10 and 26.
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(0, 0, 0), "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(16, 0, 0), "ShoulderLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(10, 0, 0), "ElbowLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(26, 0, 0), "ElbowLeft", this));

            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(0, 0, 0), "ShoulderRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(16, 0, 0), "ShoulderRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(10, 0, 0), "ElbowRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(26, 0, 0), "ElbowRight", this));

            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(0, 0, 0), "HipLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(16, 0, 0), "HipLeft", this));
            // The legs follow the arm pattern, except that the knee's far sphere sits at x 30 with
            // a radius of 1.5.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(10, 0, 0), "KneeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.5f, new Vector3(30, 0, 0), "KneeLeft", this));

            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(0, 0, 0), "HipRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1, new Vector3(16, 0, 0), "HipRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(10, 0, 0), "KneeRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.5f, new Vector3(30, 0, 0), "KneeRight", this));

            // The base method is called last, after all 19 spheres have been added to the list.
            base.populateCollisionSpheres();
        }
    }
}
