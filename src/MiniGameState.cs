/*
 * Gives overlay states their controller handling. Each update reads all four controllers, compares
 * each one with its state from the previous update, and calls one virtual hook for each new press;
 * a subclass overrides the hooks for the buttons it needs. Reset ties the mini state to its parent
 * and takes over the parent's controller states, and close hands control back through the parent.
 * Subclasses draw in Draw and act in mainUpdate, which runs after the input hooks in the same
 * update.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Avatar_Rumble_2
{
    /// <summary>
    /// A small state that lays itself over a parent GameState (pause menu, "Get Ready", "K.O.").
    /// The parent runs it through GameState.SetMiniState: while it is set, the parent updates it before
    /// itself and draws it on top, and does not update itself at all if the mini state freezes it.
    /// It reads the controllers the same way a GameState does and closes itself with close().
    /// </summary>
    public abstract class MiniGameState
    {
        /// <summary>
        /// The parent reads this through FreezeParentWhileActive; it stays false unless a subclass
        /// sets it.
        /// </summary>
        protected bool freezeParentWhileActive = false;
        protected GameState parent;
        /// <summary>
        /// Both lists must hold four entries, one per PlayerIndex, because processInput writes to
        /// them by index; the constructor fills them.
        /// </summary>
        private List<GamePadState> gamePadStateList = new List<GamePadState>(4);
        private List<GamePadState> previousGamePadStateList = new List<GamePadState>(4);

        #region Accessors & Mutators
        public bool FreezeParentWhileActive
        {
            get
            {
                return freezeParentWhileActive;
            }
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
        #endregion

        public MiniGameState()
        {
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());
            gamePadStateList.Add(new GamePadState());
            previousGamePadStateList.Add(new GamePadState());

            // This is a virtual call from the constructor: a subclass's override runs before that
            // subclass's constructor body, so it can rely on field initializers but not on values
            // set in its constructor.
            loadContent();
        }

        protected virtual void loadContent() { }

        /// <summary>
        /// Called by GameState.SetMiniState when this mini state is laid over a parent.
        /// The parent's controller states are taken over so that the button which opened
        /// this mini state is not seen as a new press on its first update.
        /// </summary>
        public virtual void Reset(GameState parent)
        {
            this.parent = parent;

            // New lists are built from the parent's, so changes made here leave the parent's lists
            // alone; GamePadState is a struct, so the entries are copies as well.
            gamePadStateList = new List<GamePadState>(parent.GamePadStateList);
            previousGamePadStateList = new List<GamePadState>(parent.PreviousGamePadStateList);
        }

        public virtual void Update(GameTime gameTime)
        {
            processInput();
            mainUpdate(gameTime);
        }
        /// <summary>
        /// mainUpdate runs after the input hooks, so a hook that calls close still lets the rest of
        /// this update finish.
        /// </summary>
        protected virtual void mainUpdate(GameTime gameTime) { }

        public virtual void Draw(SpriteBatch spriteBatch) { }

        /// <summary>
        /// Ends this mini state: the parent takes back control (and this mini state's controller states).
        /// </summary>
        protected void close()
        {
            // A mini state that was never given a parent through Reset closes as a no-op.
            if (parent != null)
                parent.SetMiniState(null);
        }

        #region Input Methods
        private void processInput()
        {
            // PlayerIndex.One to Four are 0 to 3, so every update reads all four controllers,
            // whether or not they are connected.
            for (int i = 0; i <= (int)PlayerIndex.Four; i++)
            {
                // The current state moves to previous before the new read, so every comparison is
                // between two consecutive updates.
                previousGamePadStateList[i] = gamePadStateList[i];
                gamePadStateList[i] = GamePad.GetState((PlayerIndex)i);

                // A direction fires only when the stick crosses the threshold or the D-pad goes
                // from released to pressed. Holding either fires once, and the stick must drop
                // back below the threshold to fire again.
                if ((gamePadStateList[i].ThumbSticks.Left.Y >= Game1.THUMBSTICK_MENU_THRESHHOLD &&
                    previousGamePadStateList[i].ThumbSticks.Left.Y < Game1.THUMBSTICK_MENU_THRESHHOLD) ||
                    (gamePadStateList[i].DPad.Up == ButtonState.Pressed &&
                    previousGamePadStateList[i].DPad.Up != ButtonState.Pressed))
                    moveUp((PlayerIndex)i);
                // Down and left use the same test against the negative threshold, so the stick
                // must move from above it to at or below it.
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


                // Each button fires on the update where it goes from released to pressed, never
                // while it is held.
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
                // The shoulder hooks also fire when a trigger crosses the threshold the menus use
                // for the sticks, so a bumper and its trigger call the same method.
                if ((gamePadStateList[i].Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadStateList[i].Buttons.LeftShoulder != ButtonState.Pressed) ||
                    (gamePadStateList[i].Triggers.Left >= Game1.THUMBSTICK_MENU_THRESHHOLD && previousGamePadStateList[i].Triggers.Left < Game1.THUMBSTICK_MENU_THRESHHOLD))
                    pressedLeftShoulder((PlayerIndex)i);
                if ((gamePadStateList[i].Buttons.RightShoulder == ButtonState.Pressed && previousGamePadStateList[i].Buttons.RightShoulder != ButtonState.Pressed) ||
                    (gamePadStateList[i].Triggers.Right >= Game1.THUMBSTICK_MENU_THRESHHOLD && previousGamePadStateList[i].Triggers.Right < Game1.THUMBSTICK_MENU_THRESHHOLD))
                    pressedRightShoulder((PlayerIndex)i);
            }
        }
        /// <summary>
        /// Each hook does nothing by default; a subclass overrides only the ones it handles, and
        /// the PlayerIndex tells it which controller pressed.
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
