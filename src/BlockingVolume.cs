/*
 * Models axis-aligned box volumes on top of Entity3D. SetParameters writes the centre and full
 * size directly. The hazard variant draws red in collision debug view and stores a launch
 * direction that is always normalized, or zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using CustomAvatarAnimation;

namespace Avatar_Rumble_2
{    
    public abstract class BlockingVolume : Entity3D
    {
        //============
        //>METHODS
        //============
        //===========
        //>SETTERS
        //===========
        public void SetParameters(Vector3 center, Vector3 dimensions)
        {
            // Writes the fields directly, so MinX..MaxZ change at once; transforms stay as they
            // were until updateTransforms runs.
            this.center = center;
            this.dimensions = dimensions;
        }

    }

    public class BlockingVolume_HazardVolume : BlockingVolume
    {
        //=========
        //>FIELDS
        //=========
        private Vector2 launchVector = Vector2.Zero;

        //==========
        //>METHODS
        //==========
        //==========================
        //>INITIALIZATION/INITIAL
        //>LOADCONTENT

        public BlockingVolume_HazardVolume()
            : base()
        {
            // Red sets hazard volumes apart when Entity3D draws collision boxes.
            this.drawColour = Color.Red;
        }

        //======
        //>Props/Accessors
        public Vector2 LaunchVector
        {
            get { return launchVector; }
            // Normalizes on assignment: (3,4) is stored as (0.6,0.8), and a zero vector stays zero
            // instead of being divided by zero length.
            set { launchVector = MIRIZOUtility.SafeNormalizeVector2(value); }
        }
    }
}
