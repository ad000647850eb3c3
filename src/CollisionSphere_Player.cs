using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SkinnedModel;

namespace Avatar_Rumble_2
{
	//A type of CollisionSphere that's intended to be used with Players only. Can't make new instances of it unless
    //the owner is a player.
	// NOTE: Since these collision spheres belong to Player entities, they will live EXACTLY as long or longer than
	//		 the associated player (vs a collision sphere created for an attack which could last an indefinite amount
	//		 of time).  Therefore we will NOT implement the IDisposable interface (yet).
	public class CollisionSphere_Player : CollisionSphere
	{
		public CollisionSphere_Player(float radius, Vector3 offset, String boneName, Player owner)
			: base(radius, offset, boneName, owner)
		{
			//SYNCHNOTE: if the view mesh location has changed in any way (e.g. x,y,z location), update color info here.
			debugColor = Color.Yellow;
			
		}// end of constructor

		
		
		// Overridden collision sphere update has color change based on the owner's invincibility.
		public override void Update(List<Matrix> worldTransforms, GameTime gameTime)
		{
			// The debug colour is recomputed before the base update so it follows invincibility
			// each frame. A null Owner falls back to yellow.
			if (Owner != null && Owner.IsInvincible() == true) debugColor = Color.LightBlue;
			else debugColor = Color.Yellow;
			// Call base-class update method.
			base.Update(worldTransforms, gameTime);
			
        }// end of Update()


		
		// Overridden collision sphere update has color change based on the owner's invincibility.
		public override void Update(Matrix[] worldTransforms, SkinningData skinningData, GameTime gameTime)
		{
			// Same rule as the other overload. Keep both in step if the colour logic changes.
			if (Owner != null && Owner.IsInvincible() == true) debugColor = Color.LightBlue;
			else debugColor = Color.Yellow;
			// Call base-class update method.
			base.Update(worldTransforms, skinningData, gameTime);
			
        }// end of Update()

	}// end of class CollisionSphere_Player

}// end of namespace Avatar_Rumble_2
