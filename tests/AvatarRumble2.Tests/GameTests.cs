using System.Linq;
using Avatar_Rumble_2;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarRumble2.Tests
{
    /// <summary>The game's jobs, each run as a player runs it, on the one Game1 of the run.</summary>
    public partial class GameTests
    {
        private static GameHost Host { get { return GameHost.Instance; } }

        [Fact]
        public void J01_StartRunsSplashThenLoadingThenMainMenuWithItsMusic()
        {
            // The long limit covers the game's start and loading when this is the first test to
            // touch Host.
            Host.WaitForState<GameState_MainMenu>(120);

            string[] seen = Host.StatesSeen;
            // Only the first three, since later tests on the shared game add more states to the
            // record.
            Assert.Equal(new[] { "GameState_Splash", "GameState_Loading", "GameState_MainMenu" }, seen.Take(3).ToArray());
            Assert.Equal("Music_Menu", Host.Run(() => MIRIZOAudioEngine.GetInstance().CurrentMusic));
            // the splash's top logo slid in to the line of the logo beside it
            Assert.Equal(159f, Host.Run(() => Field<Vector2>(GameState_Splash.GetInstance(), "pos_ho").Y));
        }
    }
}
