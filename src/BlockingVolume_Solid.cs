/*
 * A solid blocking volume, drawn in blue, that can own two edge blockers. Each frame it keeps
 * those blockers just outside its upper left and upper right corners.
 */
using Microsoft.Xna.Framework;

namespace Avatar_Rumble_2
{
    public class BlockingVolume_Solid : BlockingVolume
    {
        private BlockingVolume_EdgeBlocker edgeBlockerLeft;
        private BlockingVolume_EdgeBlocker edgeBlockerRight;

        public BlockingVolume_Solid() : base()
        {
            this.drawColour = Color.Blue;
        }


        #region Edge blockers

        /// <summary>
        /// Call this before either Disable method, since those use the blockers with no null check.
        /// Update skips blockers that are still null.
        /// </summary>
        public void CreateEdgeBlockers()
        {
            edgeBlockerLeft = MIRIZOEntityFactory.GetInstance().MakeBV_EdgeBlocker();
            edgeBlockerRight = MIRIZOEntityFactory.GetInstance().MakeBV_EdgeBlocker();
        }

        public void DisableBlocker_Left()
        {
            edgeBlockerLeft.Disable();
        }

        public void DisableBlocker_Right()
        {
            edgeBlockerRight.Disable();
        }

        #endregion

        

        #region Update and draw methods

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The left blocker's right edge touches MinX and its bottom rests on MaxY. Example:
            // MinX 10, MaxY 5 and a 4 by 2 blocker give center (8, 6), so it spans X 6 to 10 and Y
            // 5 to 7. The right blocker mirrors this past MaxX. Blockers that are not Alive are
            // left where they are.
            if (edgeBlockerLeft != null && edgeBlockerLeft.Alive)
                edgeBlockerLeft.Center = new Vector3(MinX - edgeBlockerLeft.Dimensions.X / 2, MaxY + edgeBlockerLeft.Dimensions.Y/2, 0);
            if (edgeBlockerRight != null && edgeBlockerRight.Alive)
                edgeBlockerRight.Center = new Vector3(MaxX + edgeBlockerRight.Dimensions.X / 2, MaxY + edgeBlockerRight.Dimensions.Y/2, 0);
        }

        #endregion
    }
}
