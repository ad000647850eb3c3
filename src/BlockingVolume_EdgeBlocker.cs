/*
 * A blocking volume preset to orange with a 10 by 10 by 10 size; Disable clears its alive flag.
 */
namespace Avatar_Rumble_2
{
	public class BlockingVolume_EdgeBlocker : BlockingVolume
	{
		
		public BlockingVolume_EdgeBlocker()
		{
			drawColour = Microsoft.Xna.Framework.Color.Orange;
			
			dimensions = new Microsoft.Xna.Framework.Vector3(10f,10f,10f);
			
		}
		
		//=====================================================
		public void Disable()
		{
			alive = false;
		}
	}
}
