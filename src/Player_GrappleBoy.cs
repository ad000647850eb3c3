/*
 * Sets up the GrappleBoy fighter: its body size and weight, the model and texture it loads, and
 * the collision spheres attached to it. Each override assigns its own values first and then calls
 * the base method, so the base code runs with this character's settings in place.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Rumble_2
{
    public class Player_GrappleBoy : Player
    {
        public Player_GrappleBoy()
        {
        }
        public override void Initialize()
        {
            // Assigned before base.Initialize, so they are already set when the base
            // initialization runs.
            HEIGHT = 9f;
            WIDTH = 3.75f;
            WEIGHT = 0;
            base.Initialize();
        }
        protected override void loadContent()
        {
            // Loaded through ContentDynamic rather than the Content manager the menu states use.
            entityModel = Game1.Instance.ContentDynamic.Load<Model>("Debug/GrappleBoy");
            entityTexture = Game1.Instance.ContentDynamic.Load<Texture2D>("Debug/grappleUVs");
            base.loadContent();
        }
        protected override void populateCollisionSpheres()
        {
            // Ten spheres in all. Two eyes have radius 1.75, and two body spheres of 2.75 and 3.5
            // are offset 8 and 32 along X. Six tongue segments have radius 1.0, and each sphere is
            // tied to a name string and owned by this player.
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(0f, 0f, 0f), "EyeLeft", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.75f, new Vector3(0f, 0f, 0f), "EyeRight", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(2.75f, new Vector3(8f, 0, 0), "BodyTop", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(3.5f, new Vector3(32f, 0, 0), "BodyBase", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0f, 0f, 0f), "Tongue2", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0f, 0f, 0f), "Tongue3", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0f, 0f, 0f), "Tongue4", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0f, 0f, 0f), "Tongue5", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0f, 0f, 0f), "Tongue6", this));
            sphereCollection_Player.Add(new CollisionSphere_Player(1.0f, new Vector3(0f, 0f, 0f), "Tongue7", this));
            
            base.populateCollisionSpheres();
        }
    }
}
