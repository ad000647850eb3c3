using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Rumble_2
{
    /*
     * This "Singleton" class takes care of the controllers' vibration.
     *
     * Anyone can ask a controller to rumble for a while (hits, deaths, attacks); the engine then runs each
     * controller's rumble down every frame (the strength fades by the given degrade factor each frame) and
     * stops the motors when the time is up. A weaker rumble never cuts a stronger one short.
     */
    public class MIRIZORumbleEngine
    {
        /// <summary>
        /// The one shared engine; every caller that rumbles a controller goes through GetInstance,
        /// so all rumble requests for a pad meet here.
        /// </summary>
        static MIRIZORumbleEngine instance;

        //One rumble per controller (PlayerIndex.One to PlayerIndex.Four)
        private RumbleInfo[] rumbleInfoList = new RumbleInfo[4];

        public static MIRIZORumbleEngine GetInstance()
        {
            if (instance == null)
                instance = new MIRIZORumbleEngine();

            return instance;
        }

        //Singleton classes must have their constructors non-"public"
        private MIRIZORumbleEngine()
        {
            // Zeroes every slot and stops all four motors, so no pad is left vibrating when the
            // engine is first created.
            StopAllRumbles();
        }// end of constructor



        /**
         * Rumbles the given controller for duration milliseconds. amount is the strength of the
         * left (X) and right (Y) motors, from 0 to 1; each frame it is multiplied by degrade.
         */
        public void RumbleController(PlayerIndex playerIndex, int duration, float degrade, Vector2 amount)
        {
            // PlayerIndex.One to Four cast to 0 to 3, which matches the four slots. Lengths
            // compare both motors at once: (0.45, 0.45) has length about 0.64 and (0.85, 0.85)
            // about 1.20. The stored amount has already faded, so a weaker request can win once an
            // old rumble has died down.
            int index = (int)playerIndex;

            //Don't let a weaker rumble replace a stronger one that is still going
            if (rumbleInfoList[index].RumbleTimer > 0 &&
                amount.Length() < rumbleInfoList[index].RumbleAmount.Length())
                return;

            rumbleInfoList[index].RumbleTimer = duration;
            // A degrade above 1 would make the rumble grow each frame, so it is clamped to 0..1.
            rumbleInfoList[index].RumbleDegrade = MathHelper.Clamp(degrade, 0f, 1f);
            rumbleInfoList[index].RumbleAmount = Vector2.Clamp(amount, Vector2.Zero, Vector2.One);

            // The motors start at full strength now; the first fade happens on the next Update.
            GamePad.SetVibration(playerIndex, rumbleInfoList[index].RumbleAmount.X, rumbleInfoList[index].RumbleAmount.Y);
        }// end of RumbleController()



        /// <summary>
        /// Call once per frame. Example: 0.45 with degrade 0.95 over 125 ms at about 16 ms a frame
        /// gives 7 faded frames, about 0.45 * 0.698 = 0.31 at the end.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < rumbleInfoList.Length; i++)
            {
                if (rumbleInfoList[i].RumbleTimer <= 0)
                    continue;

                // Can go negative on a long frame; any value at or below zero counts as stopped.
                rumbleInfoList[i].RumbleTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (rumbleInfoList[i].RumbleTimer <= 0)
                {
                    stopRumble(i);
                }
                else
                {
                    rumbleInfoList[i].RumbleAmount *= rumbleInfoList[i].RumbleDegrade;
                    GamePad.SetVibration((PlayerIndex)i, rumbleInfoList[i].RumbleAmount.X, rumbleInfoList[i].RumbleAmount.Y);
                }
            }// end of loop through controllers
        }// end of Update()



        public void StopAllRumbles()
        {
            for (int i = 0; i < rumbleInfoList.Length; i++)
                stopRumble(i);
        }



        /// <summary>
        /// Clears the slot as well as the motors, so a new request of any strength is accepted
        /// afterwards.
        /// </summary>
        private void stopRumble(int index)
        {
            rumbleInfoList[index].RumbleTimer = 0;
            rumbleInfoList[index].RumbleDegrade = 0;
            rumbleInfoList[index].RumbleAmount = Vector2.Zero;

            GamePad.SetVibration((PlayerIndex)index, 0, 0);
        }

    }// end of MIRIZORumbleEngine
}
