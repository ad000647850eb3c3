/*
 * Runs the game's menus by tapping buttons on player pads, then checks the results. It reads state
 * on the game's thread through Host.Run, and reads private fields of the game by reflection. GoTo
 * and HighlightMainMenuItem bring the game to a known screen before each test starts pressing
 * buttons. All tests share one running game and run one at a time in name order. J07 therefore
 * picks up where J06 leaves off, and the exit test, named Z, must run last because it ends the
 * program.
 */
using System.Linq;
using System.Reflection;
using Avatar_Rumble_2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace AvatarRumble2.Tests
{
    /// <summary>Jobs 2 to 7: the menus, as player one's pad runs them.</summary>
    public partial class GameTests
    {
        /// <summary>
        /// Looks up player one's pad again on every access, so each test and helper can press its
        /// buttons without keeping a pad in a field.
        /// </summary>
        private static Pad One { get { return Pad.Of(PlayerIndex.One); } }

        /// <summary>A private field of the game, for the few things it keeps to itself (menu cursors, the lives
        /// option, timers, where Plucky Space puts its spiked ball).</summary>
        private static FieldInfo GameField(object owner, string name)
        {
            // GetField with these flags searches only the object's own runtime type, so a private
            // field declared on a base class is not found. A misspelt name returns null, and Field
            // then throws a NullReferenceException.
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private static T Field<T>(object owner, string name)
        {
            // The cast unboxes value-type fields, so T must be the field's exact type: asking for
            // an int field as long fails.
            return (T)GameField(owner, name).GetValue(owner);
        }

        /// <summary>Once the game has started, changes to the state (made on the game's thread).</summary>
        private static void GoTo<T>(System.Func<T> state) where T : GameState
        {
            // Waits up to the limit of 120 passed to WaitUntil until the main menu has appeared at
            // least once. This means the game has finished starting and a state change will not
            // race its startup.
            Host.WaitUntil(() => System.Array.IndexOf(Host.StatesSeen, "GameState_MainMenu") >= 0, 120, "the start");
            // The state factory is called only when a change is needed, so a test already on a T
            // screen keeps its current state and cursor.
            Host.Run(() => { if (!(Host.Game.CurrentState is T)) Host.Game.ChangeGameState(state()); });
            Host.WaitForState<T>();
        }

        /// <summary>From the main menu, moves the highlight to the item and opens it.</summary>
        private static void OpenMainMenuItem(int item)
        {
            HighlightMainMenuItem(item);
            One.Tap(Pad.A);
        }

        private static void HighlightMainMenuItem(int item)
        {
            GoTo(GameState_MainMenu.GetInstance);
            // Reads ItemSelected on the game thread before each tap and steps up, then down, until
            // it matches the requested item.
            while (Host.Run(() => GameState_MainMenu.GetInstance().ItemSelected) > item)
                One.Tap(Pad.DPadUp);
            while (Host.Run(() => GameState_MainMenu.GetInstance().ItemSelected) < item)
                One.Tap(Pad.DPadDown);
        }

        private static float CategoryVolume(string category)
        {
            // The volume is read from the engine's own XACT category rather than from Game1's
            // settings. This shows that the option really reached the audio engine.
            AudioEngine engine = Field<AudioEngine>(MIRIZOAudioEngine.GetInstance(), "engine");
            AudioCategory audioCategory = engine.GetCategory(category);
            // AudioCategory keeps its volume in a private float array, and the first element is
            // the current level.
            return ((float[])typeof(AudioCategory).GetField("_volume", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(audioCategory))[0];
        }

        [Fact]
        public void J02_MainMenuHighlightIsBoundedAndPurchaseFailsWithTheErrorBox()
        {
            GoTo(GameState_MainMenu.GetInstance);
            GameState_MainMenu menu = GameState_MainMenu.GetInstance();

            // Seven taps down are more than the menu has items, so the highlight should stop at
            // the last one, 5.
            One.Tap(Pad.DPadDown, 7);
            Assert.Equal(5, Host.Run(() => menu.ItemSelected));
            One.Tap(Pad.DPadUp, 7);
            Assert.Equal(0, Host.Run(() => menu.ItemSelected)); // trial: item 0 is Purchase

            One.Tap(Pad.A); // nobody is signed in: the purchase fails
            // A positive errorTimer means the error box is showing. The test then waits for it to
            // count down so that later taps reach the menu.
            Assert.True(Host.Run(() => Field<int>(menu, "errorTimer")) > 0); // the error box shows
            Assert.IsType<GameState_MainMenu>(Host.Game.CurrentState);
            Host.WaitUntil(() => Field<int>(menu, "errorTimer") <= 0, 5, "the error box to close");

            // Trial mode is turned off only for this check, and the finally block switches it back
            // on for the later tests.
            Host.Run(() => Guide.SetTrialModeForTests(false));
            try
            {
                // In the full game the Purchase item is gone, so tapping up from 0 lands on 1, now
                // the top item.
                One.Tap(Pad.DPadUp);
                Assert.Equal(1, Host.Run(() => menu.ItemSelected)); // full game: no Purchase item
            }
            finally
            {
                Host.Run(() => Guide.SetTrialModeForTests(true));
            }
        }

        [Fact]
        public void J03_OptionsChangeTheVolumesThroughTheAudioEngineAndBReturns()
        {
            // The starting volumes are saved so the finally block can put both the settings and
            // the engine back as they were.
            int music = Game1.VOLUME_MUSIC, sfx = Game1.VOLUME_SFX;
            OpenMainMenuItem(2);
            Host.WaitForState<GameState_Options>();
            try
            {
                One.Tap(Pad.DPadRight);
                Assert.Equal(music + 1, Game1.VOLUME_MUSIC);
                // The category volume is the setting times 0.1, so a music setting of 5 becomes 6
                // and reads as 0.6, compared to three decimals.
                Assert.Equal((music + 1) * 0.1f, Host.Run(() => CategoryVolume("Music")), 3);

                One.Tap(Pad.DPadDown);
                // The cursor moves down to the SFX row. Twelve taps left drive the setting to its
                // floor of 0 rather than below it.
                One.Tap(Pad.DPadLeft, 12);
                Assert.Equal(0, Game1.VOLUME_SFX); // bounded
                // SFX volume is applied to the "Default" category.
                Assert.Equal(0f, Host.Run(() => CategoryVolume("Default")), 3);

                One.Tap(Pad.B);
                Host.WaitForState<GameState_MainMenu>();
            }
            finally
            {
                Host.Run(() =>
                {
                    Game1.VOLUME_MUSIC = music;
                    Game1.VOLUME_SFX = sfx;
                    MIRIZOAudioEngine.GetInstance().SetMusicVolume(music * 0.1f);
                    MIRIZOAudioEngine.GetInstance().SetSFXVolume(sfx * 0.1f);
                });
            }
        }

        [Fact]
        public void J04_HowToPlayShowsItsPageAndBReturns()
        {
            OpenMainMenuItem(3);
            Host.WaitForState<GameState_HowToPlay>();
            One.Tap(Pad.B);
            Host.WaitForState<GameState_MainMenu>();
        }

        [Fact]
        public void J05_CreditsShowItsPageAndBackReturns()
        {
            OpenMainMenuItem(4);
            Host.WaitForState<GameState_Credits>();
            One.Tap(Pad.Back);
            Host.WaitForState<GameState_MainMenu>();
        }

        [Fact]
        public void J06_CharacterSelectJoinsLeavesAndNeedsTwoPlayers()
        {
            Pad two = Pad.Of(PlayerIndex.Two), three = Pad.Of(PlayerIndex.Three);
            OpenMainMenuItem(1);
            Host.WaitForState<GameState_CharacterSelect>();
            // Every player slot is cleared, so the B press below finds nobody joined and leaves
            // the screen.
            Host.Run(() => { for (int i = 0; i < 4; i++) Host.Game.RemovePlayer((PlayerIndex)i); });

            One.Tap(Pad.B); // nobody joined: back to the main menu
            Host.WaitForState<GameState_MainMenu>();
            OpenMainMenuItem(1);
            Host.WaitForState<GameState_CharacterSelect>();

            One.Tap(Pad.A);
            Assert.IsType<Player_Avatar_Ki>(Host.Game.PlayerList[0]);
            // A second A from the only joined player should not start the match. The state is
            // checked after 30 frames.
            One.Tap(Pad.A); // alone: refused
            Host.WaitFrames(30);
            Assert.IsType<GameState_CharacterSelect>(Host.Game.CurrentState);

            // Pad two moves one fighter to the right of where player one joined and lands on
            // Sword.
            two.Tap(Pad.DPadRight);
            two.Tap(Pad.A);
            Player_Avatar sword = Assert.IsType<Player_Avatar_Sword>(Host.Game.PlayerList[1]);
            AvatarRenderer before = sword.AvatarModel;
            two.Tap(Pad.X); // a random avatar
            // X should swap in a new AvatarRenderer object, so the test compares references rather
            // than contents.
            Assert.NotSame(before, sword.AvatarModel);
            two.Tap(Pad.B);
            Assert.Null(Host.Game.PlayerList[1]);

            // match options: locked in trial mode, open in the full game
            int lives = Game1.MAX_LIVES;
            // Pad three's cursor starts on the fighters row, and four taps up reach the lives
            // option.
            three.Tap(Pad.DPadUp, 4); // up to the lives row
            three.Tap(Pad.DPadRight);
            Host.WaitFrames(2);
            // In trial mode the lives option is locked, so MAX_LIVES must stay at the value saved
            // before the tap.
            Assert.Equal(lives, Game1.MAX_LIVES);
            Host.Run(() => Guide.SetTrialModeForTests(false));
            try
            {
                three.Tap(Pad.DPadRight);
                Host.WaitFrames(2);
                Assert.True(Game1.MAX_LIVES > lives);
                three.Tap(Pad.DPadLeft);
                Host.WaitFrames(2);
                Assert.Equal(lives, Game1.MAX_LIVES);
            }
            finally
            {
                Host.Run(() => Guide.SetTrialModeForTests(true));
            }

            // Pad two rejoins, giving the two players that Start needs to move on to level select.
            two.Tap(Pad.A);
            One.Tap(Pad.Start);
            Host.WaitForState<GameState_LevelSelect>();
        }

        [Fact]
        public void J07_LevelSelectTurnsTheWheelRefusesLockedArenasInTrialAndStartsAFourFighterMatch()
        {
            // When run alone, the test replays J06 first to reach level select with players
            // joined.
            if (!(Host.Game.CurrentState is GameState_LevelSelect))
                J06_CharacterSelectJoinsLeavesAndNeedsTwoPlayers();
            GameState_LevelSelect levelSelect = GameState_LevelSelect.GetInstance();

            // Arena 3 is Impossible Game. The cursor turns right until it reaches it.
            while (Host.Run(() => levelSelect.ItemSelected) != 3)
                One.Tap(Pad.DPadRight);
            One.Tap(Pad.A); // Impossible Game is not in the trial
            Host.WaitFrames(30);
            Assert.IsType<GameState_LevelSelect>(Host.Game.CurrentState);

            One.Tap(Pad.B);
            Host.WaitForState<GameState_CharacterSelect>();
            // coming back puts every pad's cursor on the fighters again (pad three was left on the options)
            Assert.Equal(new[] { 4, 4, 4, 4 }, Field<System.Collections.Generic.List<int>>(GameState_CharacterSelect.GetInstance(), "itemSelectedY"));
            // pads three and four join too; pad four moves its cursor, joins Hammer, leaves, and joins Fists
            Pad three = Pad.Of(PlayerIndex.Three), four = Pad.Of(PlayerIndex.Four);
            three.Tap(Pad.A);
            // Pad four moves its cursor back and forth before joining, so the check at 216 shows
            // where the cursor ended up.
            four.Tap(Pad.DPadLeft, 3);
            four.Tap(Pad.DPadRight, 2);
            four.Tap(Pad.A);
            Assert.IsType<Player_Avatar_Hammer>(Host.Game.PlayerList[3]);
            four.Tap(Pad.B);
            Assert.Null(Host.Game.PlayerList[3]);
            four.Tap(Pad.DPadRight);
            four.Tap(Pad.A);
            Assert.IsType<Player_Avatar_Fists>(Host.Game.PlayerList[3]);
            // With four fighters joined, player one's A now moves on to level select instead of
            // being refused.
            One.Tap(Pad.A);
            Host.WaitForState<GameState_LevelSelect>();

            while (Host.Run(() => levelSelect.ItemSelected) != 0)
                One.Tap(Pad.DPadLeft);
            One.Tap(Pad.A);
            // The wait for GameState_Playing is longer here because loading the arena takes
            // longer.
            Host.WaitForState<GameState_Playing>(60);
            Assert.IsType<Arena_VoxelBattlefield>(Game1.CurrentArena);

            // The "get ready" mini state must end before the pause test, or Start would not reach
            // the pause screen.
            Host.WaitUntil(() => GameState_Playing.GetInstance().CurrentMiniState == null, 10, "get ready");
            Host.WaitUntil(() => Host.Game.PlayerList.All(p => p != null && p.Alive), 10, "four fighters");
            four.Tap(Pad.Start); // pad four pauses and resumes
            Assert.IsType<MiniGameState_Pause>(Host.Run(() => GameState_Playing.GetInstance().CurrentMiniState));
            four.Tap(Pad.Start);
            Assert.Null(Host.Run(() => GameState_Playing.GetInstance().CurrentMiniState));
            // Player one pauses the match, and Back from the pause screen returns to character
            // select.
            One.Tap(Pad.Start);
            One.Tap(Pad.Back);
            Host.WaitForState<GameState_CharacterSelect>();
        }

        [Fact]
        public void Z_MainMenuExitEndsTheProgram()
        {
            HighlightMainMenuItem(5);
            // The button is held rather than tapped, because a tap would wait for a release on a
            // game that has already exited.
            One.Set(Pad.A, true); // the game ends before the button is let go
            // Polls every 20 ms, 500 times at most, giving the program about ten seconds to exit.
            for (int wait = 0; !Host.Exited && wait < 500; wait++)
                System.Threading.Thread.Sleep(20);
            Assert.True(Host.Exited);
        }
    }
}
