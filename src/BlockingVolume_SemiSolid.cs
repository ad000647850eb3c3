/*
 * A solid blocking volume whose constructor only changes the draw colour to light blue.
 */
namespace Avatar_Rumble_2
{
	public class BlockingVolume_SemiSolid : BlockingVolume_Solid
	{

		public BlockingVolume_SemiSolid() : base() 
		{
			drawColour = Microsoft.Xna.Framework.Color.LightBlue;
		}

	}
}
