/*
 * Base for screens driven by a per-frame Update and Draw pair, where derived states override empty
 * hooks for loading, background work, main logic, drawing and each controller action. Update
 * always runs backgroundUpdate first, then lets an optional mini state run and possibly freeze the
 * parent before input polling and mainUpdate. Input polls four gamepads each frame, keeps current
 * and previous snapshots, and fires a hook only on the frame an input crosses into its pressed
 * state. Parent and mini state share gamepad history: when a mini state is left, its snapshot
 * lists replace the parent's.
 */
#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using SkinnedModel;
#endregion

namespace Avatar_Rumble_2
{
    /// <summary>
    /// An abstracted class from which all game states will derive.
    /// Each state has an update and draw method as well as a method to decide
    /// which mini state it should be occupying. It also has certain customizable
    /// flags as well as methods to process input and respond based on which button is pressed.
    /// </summary>
    public abstract class GameState
    {
        /// <summary>
        /// When false, SetMiniState always clears the mini state, and Update and Draw ignore it.
        /// </summary>
        protected bool miniGameStatesAllowed = false;
        /// <summary>
        /// Track handed to the audio engine each time Reset runs.
        /// </summary>
        protected string menuMusic = null;
        private MiniGameState currentMiniState;
        /// <summary>
        /// The constructor adds exactly four entries, one per PlayerIndex; processInput reads
        /// indices 0 to 3 and needs all of them.
        /// </summary>
        private List<GamePadState> gamePadStateList = new List<GamePadState>(4);
        private List<GamePadState> previousGamePadStateList = new List<GamePadState>(4);

        #region Accessors & Mutators
        public MiniGameState CurrentMiniState
        {
            get
            {
                return currentMiniState;
            }
        }

        /// <summary>
        /// Setting the same instance again does nothing, so it is not reset twice. A new non-null
        /// state is reset with this state as its parent before it takes over.
        /// </summary>
        public void SetMiniState(MiniGameState newMiniState)
        {
            if (!miniGameStatesAllowed)
            {
                currentMiniState = null;
                return;
            }
            if (newMiniState == currentMiniState) return;

            if (newMiniState != null)
                newMiniState.Reset(this);

            // The parent adopts the outgoing mini state's current and previous pad lists as its
            // own. Its next edge checks then continue from those lists rather than from the
            // snapshot taken before the mini state began.
            if (currentMiniState != null)
            {
                gamePadStateList = currentMiniState.GamePadStateList;
                previousGamePadStateList = currentMiniState.PreviousGamePadStateList;
            }
            currentMiniState = newMiniState;
        }
        #endregion

        /// <summary>
        /// Pads start as default GamePadState values, so on the first polled frame any button
        /// already held counts as newly pressed.
        /// </summary>
        public GameState()
        {
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());

            // loadContent is virtual and called from this constructor, so an override runs before
            // the derived constructor's body; fields that body assigns are not yet set.
            loadContent();
        }

        protected virtual void loadContent() { }

        public virtual void MinimalUpdate(GameTime gameTime) { }

        /// <summary>
        /// backgroundUpdate runs even while a mini state freezes the parent. CurrentMiniState is
        /// checked again after its Update because that Update may replace or clear it. While
        /// frozen, input is not polled, so the parent's snapshots stay unchanged.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            backgroundUpdate(gameTime);
            if (miniGameStatesAllowed && CurrentMiniState != null)
            {
                CurrentMiniState.Update(gameTime);
                if (CurrentMiniState != null && CurrentMiniState.FreezeParentWhileActive)
                    return;
            }
            processInput();
            mainUpdate(gameTime);
        }
        protected virtual void backgroundUpdate(GameTime gameTime) { }
        protected virtual void mainUpdate(GameTime gameTime) { }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The mini state is drawn after the main content so it appears on top.
            mainDraw(spriteBatch);
            if (miniGameStatesAllowed && CurrentMiniState != null)
                CurrentMiniState.Draw(spriteBatch);
        }
        protected virtual void mainDraw(SpriteBatch spriteBatch) { }

        /// <summary>
        /// Drops any mini state, restarts menuMusic and stops every rumble.
        /// </summary>
        public virtual void Reset()
        {
            SetMiniState(null);
            MIRIZOAudioEngine.GetInstance().PlayMusic(menuMusic);
            MIRIZORumbleEngine.GetInstance().StopAllRumbles();
        }

        public List<GamePadState> GamePadStateList
        {
            get
            {
                return gamePadStateList;
            }
        }
        public List<GamePadState> PreviousGamePadStateList
        {
            get
            {
                return previousGamePadStateList;
            }
        }

        #region Input Methods
        /// <summary>
        /// Input is edge-detected per controller: each check compares this frame with the previous
        /// one, so a held input fires once. For example, a stick Y rising from below
        /// Game1.THUMBSTICK_MENU_THRESHHOLD to at or above it fires moveUp, while staying above it
        /// on the next frame fires nothing.
        /// </summary>
        private void processInput()
        {
            for (int i = 0; i <= (int)PlayerIndex.Four; i++)
            {
                // Shifting before reading keeps previous equal to the last polled frame; reversing
                // these lines would make both lists equal and no edge would ever fire.
                previousGamePadStateList[i] = gamePadStateList[i];
                gamePadStateList[i] = GamePad.GetState((PlayerIndex)i);

                // Stick and D-pad are combined with OR, so crossing the stick threshold and
                // pressing D-pad Up on the same frame still calls moveUp only once.
                if ((gamePadStateList[i].ThumbSticks.Left.Y >= Game1.THUMBSTICK_MENU_THRESHHOLD &&
                    previousGamePadStateList[i].ThumbSticks.Left.Y < Game1.THUMBSTICK_MENU_THRESHHOLD) ||
                    (gamePadStateList[i].DPad.Up == ButtonState.Pressed &&
                    previousGamePadStateList[i].DPad.Up != ButtonState.Pressed))
                    moveUp((PlayerIndex)i);
                if ((gamePadStateList[i].ThumbSticks.Left.Y <= -Game1.THUMBSTICK_MENU_THRESHHOLD &&
                    previousGamePadStateList[i].ThumbSticks.Left.Y > -Game1.THUMBSTICK_MENU_THRESHHOLD) ||
                    (gamePadStateList[i].DPad.Down == ButtonState.Pressed &&
                    previousGamePadStateList[i].DPad.Down != ButtonState.Pressed))
                    moveDown((PlayerIndex)i);
                if ((gamePadStateList[i].ThumbSticks.Left.X <= -Game1.THUMBSTICK_MENU_THRESHHOLD &&
                    previousGamePadStateList[i].ThumbSticks.Left.X > -Game1.THUMBSTICK_MENU_THRESHHOLD) ||
                    (gamePadStateList[i].DPad.Left == ButtonState.Pressed &&
                    previousGamePadStateList[i].DPad.Left != ButtonState.Pressed))
                    moveLeft((PlayerIndex)i);
                if ((gamePadStateList[i].ThumbSticks.Left.X >= Game1.THUMBSTICK_MENU_THRESHHOLD &&
                    previousGamePadStateList[i].ThumbSticks.Left.X < Game1.THUMBSTICK_MENU_THRESHHOLD) ||
                    (gamePadStateList[i].DPad.Right == ButtonState.Pressed &&
                    previousGamePadStateList[i].DPad.Right != ButtonState.Pressed))
                    moveRight((PlayerIndex)i);


                // Buttons are checked independently, so several hooks can fire in one frame, in
                // the order written here.
                if (gamePadStateList[i].Buttons.Start == ButtonState.Pressed && previousGamePadStateList[i].Buttons.Start != ButtonState.Pressed)
                    pressedStart((PlayerIndex)i);
                if (gamePadStateList[i].Buttons.A == ButtonState.Pressed && previousGamePadStateList[i].Buttons.A != ButtonState.Pressed)
                    pressedA((PlayerIndex)i);
                if (gamePadStateList[i].Buttons.Back == ButtonState.Pressed && previousGamePadStateList[i].Buttons.Back != ButtonState.Pressed)
                    pressedBack((PlayerIndex)i);
                if (gamePadStateList[i].Buttons.B == ButtonState.Pressed && previousGamePadStateList[i].Buttons.B != ButtonState.Pressed)
                    pressedB((PlayerIndex)i);
                if (gamePadStateList[i].Buttons.X == ButtonState.Pressed && previousGamePadStateList[i].Buttons.X != ButtonState.Pressed)
                    pressedX((PlayerIndex)i);
                if (gamePadStateList[i].Buttons.Y == ButtonState.Pressed && previousGamePadStateList[i].Buttons.Y != ButtonState.Pressed)
                    pressedY((PlayerIndex)i);
                // Triggers reuse the thumbstick threshold, so a partly pulled trigger counts as a
                // shoulder press.
                if ((gamePadStateList[i].Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadStateList[i].Buttons.LeftShoulder != ButtonState.Pressed) ||
                    (gamePadStateList[i].Triggers.Left >= Game1.THUMBSTICK_MENU_THRESHHOLD && previousGamePadStateList[i].Triggers.Left < Game1.THUMBSTICK_MENU_THRESHHOLD))
                    pressedLeftShoulder((PlayerIndex)i);
                if ((gamePadStateList[i].Buttons.RightShoulder == ButtonState.Pressed && previousGamePadStateList[i].Buttons.RightShoulder != ButtonState.Pressed) ||
                    (gamePadStateList[i].Triggers.Right >= Game1.THUMBSTICK_MENU_THRESHHOLD && previousGamePadStateList[i].Triggers.Right < Game1.THUMBSTICK_MENU_THRESHHOLD))
                    pressedRightShoulder((PlayerIndex)i);
            }
        }
        /// <summary>
        /// Hooks do nothing by default; derived states override only the ones they use.
        /// </summary>
        protected virtual void moveUp(PlayerIndex playerIndex) { }
        protected virtual void moveDown(PlayerIndex playerIndex) { }
        protected virtual void moveLeft(PlayerIndex playerIndex) { }
        protected virtual void moveRight(PlayerIndex playerIndex) { }
        protected virtual void pressedStart(PlayerIndex playerIndex) { }
        protected virtual void pressedBack(PlayerIndex playerIndex) { }
        protected virtual void pressedA(PlayerIndex playerIndex) { }
        protected virtual void pressedB(PlayerIndex playerIndex) { }
        protected virtual void pressedX(PlayerIndex playerIndex) { }
        protected virtual void pressedY(PlayerIndex playerIndex) { }
        protected virtual void pressedLeftShoulder(PlayerIndex playerIndex) { }
        protected virtual void pressedRightShoulder(PlayerIndex playerIndex) { }
        #endregion
    }
}
