/*
 * Runs the character-select screen, where each of up to four gamepads either moves a cursor over
 * the match options (lives, health, gravity, hazards) and a row of four fighters, or, once joined,
 * turns and restyles its fighter preview. Each pad's cursor is kept in itemSelectedX and
 * itemSelectedY. The clamped option indices are turned into Game1's global MAX_LIVES, MAX_HEALTH
 * and GRAVITY on every update, and the GetMenuString helpers draw them as text. Pressing A on the
 * fighter row adds a player built around that pad's entry in preservedAvatarModelList, and B
 * removes the player and keeps its avatar there. loadContent must run before Reset, because Reset
 * uses the camera and the cursor lists it creates.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Rumble_2 {
    /// <summary>
    /// One shared instance comes from GetInstance, so cursor columns and option values carry over
    /// between visits to this screen.
    /// </summary>
    public class GameState_CharacterSelect : GameState {
        private static GameState_CharacterSelect instance;

        private Camera3D_Target camera;
        private Texture2D texture_charSelect;
        private Texture2D texture_2DElements;
        private Model model_charSelect;
        private SpriteFont menuFont;
        /// <summary>
        /// Column on the fighter row for each pad, from 0 to 3; pressedA maps it to Ki, Sword,
        /// Hammer or Fists. loadContent adds the four entries.
        /// </summary>
        private List<int> itemSelectedX = new List<int>(4);
        /// <summary>
        /// Row for each pad, from 0 to 4: 0 lives, 1 health, 2 gravity, 3 hazards, 4 the fighter
        /// row. Only row 4 lets pressedA join or start.
        /// </summary>
        private List<int> itemSelectedY = new List<int>(4);
        /// <summary>
        /// The three option indices start at 2, which mainUpdate turns into 3 lives, 100 health and
        /// a gravity of -0.125 on Y.
        /// </summary>
        private int optionLives = 2;
        private int optionHealth = 2;
        private int optionsGravity = 2;

        /// <summary>
        /// World position of each pad's slot, used to place its fighter preview and to spawn its
        /// cloud particles.
        /// </summary>
        private List<Vector3> menuPositions = new List<Vector3>(4);
        /// <summary>
        /// One avatar renderer per pad slot. It is handed to AddPlayer when the pad joins, and
        /// pressedB writes the leaving player's model back so rejoining reuses it.
        /// </summary>
        private List<AvatarRenderer> preservedAvatarModelList = new List<AvatarRenderer>(4);

        /// <summary>
        /// Private, so GetInstance is the only way to create the screen; only the menu music name
        /// is set here.
        /// </summary>
        private GameState_CharacterSelect() {
            menuMusic = "Music_Menu";
        }
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static GameState_CharacterSelect GetInstance() {
            if (instance == null) {
                instance = new GameState_CharacterSelect();
            }
            return instance;
        }

        /// <summary>
        /// The setter clamps to 0..8, so moveLeft and moveRight can step past either end without
        /// leaving the table in mainUpdate. For example, 8 + 1 is stored as 8.
        /// </summary>
        protected int OptionsLives {
            get { return optionLives; }
            set {
                optionLives = value;
                if (optionLives < 0) optionLives = 0;
                if (optionLives > 8) optionLives = 8;
            }
        }
        /// <summary>
        /// Clamped to 0..5, the six health cases in mainUpdate and GetMenuString_Health.
        /// </summary>
        protected int OptionsHealth {
            get { return optionHealth; }
            set {
                optionHealth = value;
                if (optionHealth < 0) optionHealth = 0;
                if (optionHealth > 5) optionHealth = 5;
            }
        }
        /// <summary>
        /// Clamped to 0..4, the five gravity cases.
        /// </summary>
        protected int OptionsGravity {
            get { return optionsGravity; }
            set {
                optionsGravity = value;
                if (optionsGravity < 0) optionsGravity = 0;
                if (optionsGravity > 4) optionsGravity = 4;
            }
        }
        
        /// <summary>
        /// Returns the list itself rather than a copy, so callers read and change the same entries
        /// this screen uses.
        /// </summary>
        public List<AvatarRenderer> PreservedAvatarModelList {
            get { return preservedAvatarModelList; }
        }

        protected override void loadContent() {
            camera = new Camera3D_Target(45.0f, 1280, 720, 1.0f, 5000.0f);

            // Gives each of the four pad slots a randomly generated avatar until a player's own
            // model replaces it in pressedB.
            for (int index = 0; index < 4; index++)
                preservedAvatarModelList.Add(new AvatarRenderer(AvatarDescription.CreateRandom()));

            texture_charSelect = Game1.Instance.Content.Load<Texture2D>("Menus/CharacterSelect/menu_charSelect");
            texture_2DElements = Game1.Instance.Content.Load<Texture2D>("Menus/CharacterSelect/menu_charSelect_2D");
            model_charSelect = Game1.Instance.Content.Load<Model>("Menus/CharacterSelect/charSelect_main");

            menuFont = Game1.Instance.Content.Load<SpriteFont>("Fonts/MenuFont");

            // Cleared first so another load does not append duplicates. The four slots sit 26
            // units apart along X, from -39 to 39.
            menuPositions.Clear();
            menuPositions.Add(new Vector3(-39, -25, 15));
            menuPositions.Add(new Vector3(-13, -25, 15));
            menuPositions.Add(new Vector3(13, -25, 15));
            menuPositions.Add(new Vector3(39, -25, 15));

            // Every pad starts on fighter column 0 and on the fighter row.
            for (int index = 0; index < 4; index++) {
                itemSelectedX.Add(0);
                itemSelectedY.Add(4);
            }
        }
        public override void Reset() {
            // Only the row is reset, so each pad keeps the fighter column it last chose.
            for (int index = 0; index < 4; index++) itemSelectedY[index] = 4;

            // The camera is fixed at (0,0,100) looking at the origin, and the render helper gets
            // the new view-projection before anything is drawn.
            camera.Update(new Vector3(0, 0, 100), new Vector3(0, 0, 0), new GameTime());
            MIRIZO3DRenderHelper.Update(camera.NormalizedForward, camera.ViewMatrix * camera.ProjectionMatrix);
            
            // Old particles are cleared, then one update with an empty GameTime runs so the engine
            // holds the current camera.
            MIRIZOParticleEngine3D.GetInstance().ResetParticles();
            MIRIZOParticleEngine3D.GetInstance().Update(new GameTime(), camera);

            // Any players still in the list are moved to z 5000, away from the slot positions
            // mainUpdate uses, until the next update places them again.
            foreach (Player player in Game1.Instance.PlayerList)
                if (player != null) player.MenuUpdate(Matrix.CreateTranslation(0.0f, 0.0f, 5000.0f), camera, 0, new GameTime());

            base.Reset();
        }
        protected override void mainUpdate(GameTime gameTime) {
            camera.Update(new Vector3(0, 0, 100), new Vector3(0, 0, 0), gameTime);
            MIRIZO3DRenderHelper.Update(camera.NormalizedForward, camera.ViewMatrix * camera.ProjectionMatrix);

            // Turns each clamped index into its game value on every frame. For example,
            // OptionsLives 5 sets MAX_LIVES to 10, and OptionsHealth 0 sets MAX_HEALTH to 10.
            // Because the setters clamp, every index has a case.
            switch (OptionsLives) {
                case 0:     Game1.MAX_LIVES = 1;     break;
                case 1:     Game1.MAX_LIVES = 2;     break;
                case 2:     Game1.MAX_LIVES = 3;     break;
                case 3:     Game1.MAX_LIVES = 4;     break;
                case 4:     Game1.MAX_LIVES = 5;     break;
                case 5:     Game1.MAX_LIVES = 10;    break;
                case 6:     Game1.MAX_LIVES = 15;    break;
                case 7:     Game1.MAX_LIVES = 20;    break;
                case 8:     Game1.MAX_LIVES = 25;    break;
            }
            switch (OptionsHealth) {
                case 0:     Game1.MAX_HEALTH = 10;   break;
                case 1:     Game1.MAX_HEALTH = 50;   break;
                case 2:     Game1.MAX_HEALTH = 100;  break;
                case 3:     Game1.MAX_HEALTH = 150;  break;
                case 4:     Game1.MAX_HEALTH = 200;  break;
                case 5:     Game1.MAX_HEALTH = 250;  break;
            }
            // Downward gravity grows by 0.025 per step, from -0.075 at index 0 to -0.175 at index
            // 4.
            switch (OptionsGravity) {
                case 0:     Game1.GRAVITY = new Vector3(0, -0.075f, 0);    break;
                case 1:     Game1.GRAVITY = new Vector3(0, -0.100f, 0);    break;
                case 2:     Game1.GRAVITY = new Vector3(0, -0.125f, 0);    break;
                case 3:     Game1.GRAVITY = new Vector3(0, -0.150f, 0);    break;
                case 4:     Game1.GRAVITY = new Vector3(0, -0.175f, 0);    break;
            }

            // Each joined pad's preview gets a fixed 75 degree turn, plus up to 90 degrees either
            // way from the right stick's X axis, and is then moved to its slot. With stick X at
            // 0.5, the extra turn is 45 degrees.
            for (int index = 0; index < 4; index++) {
                if (Game1.Instance.PlayerList[index] == null) continue;
                Game1.Instance.PlayerList[index].MenuUpdate(
                    Matrix.CreateRotationY(MathHelper.ToRadians(75.0f)) * Matrix.CreateRotationY(MathHelper.ToRadians(90.0f) * GamePadStateList[index].ThumbSticks.Right.X) * Matrix.CreateTranslation(menuPositions[index]),
                    camera, 0, gameTime);
            }

            // Particles are updated after the players, with the same camera.
            MIRIZOParticleEngine3D.GetInstance().Update(gameTime, camera);
            base.mainUpdate(gameTime);
        }

        protected override void mainDraw(SpriteBatch spriteBatch) {
            // Draws in this order: the unlit 3D backdrop, the joined players, the particles, then
            // the 2D overlay on top.
            MIRIZO3DRenderHelper.DrawSRLModel_Unlit(model_charSelect, Matrix.Identity, texture_charSelect);
            for (int index = 0; index < 4; index++) {
                if (Game1.Instance.PlayerList[index] == null) continue;
                Game1.Instance.PlayerList[index].Draw();
            }
            MIRIZOParticleEngine3D.GetInstance().Draw(camera);

            spriteBatch.Begin();
            // The top 1280x420 region of the 2D texture is the fixed menu panel.
            spriteBatch.Draw(texture_2DElements, Vector2.Zero, new Rectangle(0, 0, 1280, 420), Color.White);



            // Option values are centred at x 660, with rows 44 pixels apart that match the cursor
            // rows drawn below.
            MIRIZOUtility.DrawStringCentered(spriteBatch, menuFont, GetMenuString_Lives(), new Vector2(660, 94), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, menuFont, GetMenuString_Health(), new Vector2(660, 138), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, menuFont, GetMenuString_Gravity(), new Vector2(660, 182), Color.Black);
            MIRIZOUtility.DrawStringCentered(spriteBatch, menuFont, GetMenuString_Hazards(), new Vector2(660, 225), Color.Black);


            // A pad on row 4 gets a 120x190 marker, cut from y 530 at x 120 times the pad index,
            // and drawn at x 442 + 132 times its column, so column 2 lands at x 706. Otherwise a
            // 120x50 marker is drawn at x 180 + 66 times the pad, y 92 + 44 times the row. For
            // example, pad 1 on row 2 is drawn at (246, 180). Each origin is the marker's centre.
            for (int index = 0; index < 4; index++) {
                if (itemSelectedY[index] == 4)
                    spriteBatch.Draw(texture_2DElements,
                        new Vector2(442 + 132*itemSelectedX[index], 344),
                        new Rectangle(120*index, 530, 120, 190),
                        Color.White,
                        0.0f,
                        new Vector2(60, 95),
                        1.0f, SpriteEffects.None, 0.0f);
                else
                    spriteBatch.Draw(texture_2DElements,
                        new Vector2(180 + 66*index, 92 + 44*itemSelectedY[index]),
                        new Rectangle(120*index, 480, 120, 50),
                        Color.White,
                        0.0f,
                        new Vector2(60, 25),
                        1.0f, SpriteEffects.None, 0.0f);
            }
            // In trial mode this overlay appears while any pad's cursor is on an option row;
            // moveLeft and moveRight also refuse option changes there.
            if (Guide.IsTrialMode) {
                if (itemSelectedY[0] < 4 || itemSelectedY[1] < 4 || itemSelectedY[2] < 4 || itemSelectedY[3] < 4)
                    spriteBatch.Draw(texture_2DElements, new Vector2(425, 68), new Rectangle(480, 540, 281, 180), new Color(255, 255, 255, 224));
            }

            spriteBatch.End();

            

            base.mainDraw(spriteBatch);
        }


        /// <summary>
        /// Text for each lives index, matching the values mainUpdate sets; clamping keeps the index
        /// within the cases.
        /// </summary>
        private String GetMenuString_Lives() {
            string result = "";
            switch (OptionsLives) {
                case 0:     result = "1";   break;
                case 1:     result = "2";   break;
                case 2:     result = "3";   break;
                case 3:     result = "4";   break;
                case 4:     result = "5";   break;
                case 5:     result = "10";  break;
                case 6:     result = "15";  break;
                case 7:     result = "20";  break;
                case 8:     result = "25";  break;
            }
            return result;
        }
        /// <summary>
        /// Text for each health index, the same numbers mainUpdate writes to MAX_HEALTH.
        /// </summary>
        private String GetMenuString_Health() {
            string result = "";
            switch (OptionsHealth) {
                case 0:     result = "10";      break;
                case 1:     result = "50";      break;
                case 2:     result = "100";     break;
                case 3:     result = "150";     break;
                case 4:     result = "200";     break;
                case 5:     result = "250";     break;
            }
            return result;
        }
        /// <summary>
        /// Display text for each of the five gravity indices.
        /// </summary>
        private String GetMenuString_Gravity() {
            string result = "";
            switch (OptionsGravity) {
                case 0:     result = "0.50";     break;
                case 1:     result = "0.75";     break;
                case 2:     result = "1.00";     break;
                case 3:     result = "1.25";     break;
                case 4:     result = "1.50";     break;
            }
            return result;
        }
        /// <summary>
        /// Shows ON or OFF from the global hazards flag that row 3 toggles.
        /// </summary>
        private String GetMenuString_Hazards() {
            string result = "";
            bool hazards = Game1.HAZARDS_ON;
            if (!hazards) { result = "OFF"; }
            else if (hazards == true) { result = "ON"; }
            return result;
        }

        /// <summary>
        /// Only pads without a player move between rows. The row is clamped to 0..4, so pressing up
        /// on row 0 stays there but still plays the sound.
        /// </summary>
        protected override void moveUp(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null) return;

            itemSelectedY[(int)playerIndex]--;
            if (itemSelectedY[(int)playerIndex] < 0 ) itemSelectedY[(int)playerIndex] = 0;
            if (itemSelectedY[(int)playerIndex] > 4 ) itemSelectedY[(int)playerIndex] = 4;

            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_HI");
        }
        /// <summary>
        /// Same as moveUp, one row down, stopping at row 4, the fighter row.
        /// </summary>
        protected override void moveDown(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null) return;
            
            itemSelectedY[(int)playerIndex]++;
            if (itemSelectedY[(int)playerIndex] < 0 ) itemSelectedY[(int)playerIndex] = 0;
            if (itemSelectedY[(int)playerIndex] > 4 ) itemSelectedY[(int)playerIndex] = 4;

            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_MED");
        }
        /// <summary>
        /// On rows 0 to 2 this steps the option down through its clamped property, and on row 3 it
        /// flips hazards, the same as moveRight. On row 4 it moves the fighter column, clamped to
        /// 0..3.
        /// </summary>
        protected override void moveLeft(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null) return;
            if (Guide.IsTrialMode && itemSelectedY[(int)playerIndex] < 4) return;
            
            switch(itemSelectedY[(int)playerIndex]) {
                case 0:     OptionsLives -= 1;  break;
                case 1:     OptionsHealth -= 1;  break;
                case 2:     OptionsGravity -= 1;  break;
                case 3:     Game1.HAZARDS_ON = !Game1.HAZARDS_ON;  break;

                case 4:
                    itemSelectedX[(int)playerIndex]--;
                    if (itemSelectedX[(int)playerIndex] < 0 ) itemSelectedX[(int)playerIndex] = 0;
                    if (itemSelectedX[(int)playerIndex] > 3 ) itemSelectedX[(int)playerIndex] = 3;
                    break;
            }

            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_LOW");
        }
        /// <summary>
        /// Mirror of moveLeft: on rows 0 to 2 it steps the option up, on row 3 it flips hazards,
        /// and on row 4 it moves the column right, up to 3.
        /// </summary>
        protected override void moveRight(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null) return;
            if (Guide.IsTrialMode && itemSelectedY[(int)playerIndex] < 4) return;
            
            switch(itemSelectedY[(int)playerIndex]) {
                case 0:     OptionsLives += 1;  break;
                case 1:     OptionsHealth += 1;  break;
                case 2:     OptionsGravity += 1;  break;
                case 3:     Game1.HAZARDS_ON = !Game1.HAZARDS_ON;  break;

                case 4:
                    itemSelectedX[(int)playerIndex]++;
                    if (itemSelectedX[(int)playerIndex] < 0 ) itemSelectedX[(int)playerIndex] = 0;
                    if (itemSelectedX[(int)playerIndex] > 3 ) itemSelectedX[(int)playerIndex] = 3;
                    break;
            }

            MIRIZOAudioEngine.GetInstance().PlaySound("menu_MOVE_LOW");
        }

        /// <summary>
        /// Start behaves exactly like A.
        /// </summary>
        protected override void pressedStart(PlayerIndex playerIndex) {
            this.pressedA(playerIndex);
        }
        protected override void pressedA(PlayerIndex playerIndex) {
            // Does nothing unless the pad's cursor is on the fighter row.
            if (itemSelectedY[(int)playerIndex] != 4) return;

            // A pad that has not joined is added as the fighter class for its column, using the
            // avatar kept for its slot.
            if (Game1.Instance.PlayerList[(int)playerIndex] == null) {              
                switch(itemSelectedX[(int)playerIndex]) {
                    case 0:     Game1.Instance.AddPlayer<Player_Avatar_Ki>(playerIndex, preservedAvatarModelList[(int)playerIndex]);         break;
                    case 1:     Game1.Instance.AddPlayer<Player_Avatar_Sword>(playerIndex, preservedAvatarModelList[(int)playerIndex]);      break;
                    case 2:     Game1.Instance.AddPlayer<Player_Avatar_Hammer>(playerIndex, preservedAvatarModelList[(int)playerIndex]);     break;
                    case 3:     Game1.Instance.AddPlayer<Player_Avatar_Fists>(playerIndex, preservedAvatarModelList[(int)playerIndex]);      break;
                }

                MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
            }
            else {
                // A pad that has joined starts the match, but only when at least two of the four
                // slots have players; otherwise the back sound plays.
                int numPlayers = 0;
                for (int index = 0; index < 4; index++) if (Game1.Instance.PlayerList[index] != null) numPlayers++;

                if (numPlayers >= 2) {
                    Game1.Instance.ChangeGameState(GameState_LevelSelect.GetInstance());
                    MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
                }
                else {
                    MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
                }
            }
        }

        /// <summary>
        /// Opens the sign-in guide with up to four panes, not limited to online profiles, unless a
        /// guide is already showing.
        /// </summary>
        protected override void pressedBack(PlayerIndex playerIndex) {
            if (!Guide.IsVisible) Guide.ShowSignIn(4, false);
        }
        /// <summary>
        /// A joined pad leaves. Its avatar model is kept only when the player is a Player_Avatar
        /// whose model exists and is not disposed. A pad that has not joined returns everyone to
        /// the main menu.
        /// </summary>
        protected override void pressedB(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null) {
                if (Game1.Instance.PlayerList[(int)playerIndex] is Player_Avatar &&
                    ((Player_Avatar)Game1.Instance.PlayerList[(int)playerIndex]).AvatarModel != null &&
                    !((Player_Avatar)Game1.Instance.PlayerList[(int)playerIndex]).AvatarModel.IsDisposed ) {

                    preservedAvatarModelList[(int)playerIndex] = ((Player_Avatar)Game1.Instance.PlayerList[(int)playerIndex]).AvatarModel;
                }
                Game1.Instance.RemovePlayer(playerIndex);
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
            }
            else {
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
                MIRIZOAudioEngine.GetInstance().PlaySound("menu_BACK");
            }
        }
        /// <summary>
        /// Only joined Player_Avatar players react. X and Y differ only in the flag passed to
        /// LoadAvatar, and both end with the same sounds and clouds.
        /// </summary>
        protected override void pressedX(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null
                && Game1.Instance.PlayerList[(int)playerIndex] is Player_Avatar) {
                
                ((Player_Avatar)Game1.Instance.PlayerList[(int)playerIndex]).LoadAvatar(true);

                MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop");
                MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop2");

                makeClouds(playerIndex);
            }
        }
        protected override void pressedY(PlayerIndex playerIndex) {
            if (Game1.Instance.PlayerList[(int)playerIndex] != null
                && Game1.Instance.PlayerList[(int)playerIndex] is Player_Avatar) {
                
                ((Player_Avatar)Game1.Instance.PlayerList[(int)playerIndex]).LoadAvatar(false);

                MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop");
                MIRIZOAudioEngine.GetInstance().PlaySound("arena_guppy_pop2");

                makeClouds(playerIndex);
            }
        }



        /// <summary>
        /// Spawns four cloud particles around the pad's slot. Each takes a random direction in the
        /// XY plane, made by turning (0,1,0) by a whole random number of degrees around Z. It
        /// starts one unit out that way, raised by (0,8,4), and moves at 0.65 times that direction.
        /// The two random ranges give values 7..20 and 150..249.
        /// </summary>
        private void makeClouds(PlayerIndex playerIndex) {
            Vector3 randomVec = Vector3.Zero;
            for (int index = 0; index < 4; index++) {
                randomVec = Vector3.Transform(new Vector3(0, 1, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360))));
                MIRIZOParticleEngine3D.GetInstance().MakeParticle(
                    menuPositions[(int)playerIndex] + randomVec + new Vector3(0, 8, 4),
                    Game1.RandomNumber.Next(7, 21),
                    randomVec * 0.65f,
                    Game1.RandomNumber.Next(150, 250),
                    0.6f,
                    0.0f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    0.0f,
                    1.005f,
                    4, 1);
            }
        }
    }
}
