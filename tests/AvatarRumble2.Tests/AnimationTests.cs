using System;
using System.Linq;
using Avatar_Rumble_2;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarRumble2.Tests
{
    /// <summary>The fighters animate in a match: a skinned fighter (White) and an avatar fighter (Ki).</summary>
    public partial class GameTests
    {
        private static Player.AnimationType AnimationOf(Player player)
        {
            // Reads Player's private field by name, so a rename there breaks this helper.
            return Field<Player.AnimationType>(player, "currentAnimation");
        }

        [Fact]
        public void R_FightersPlayTheirClipsTransitionAndSpheresFollowTheBones()
        {
            Pad ki = Pad.Of(PlayerIndex.One), white = Pad.Of(PlayerIndex.Two);
            GoTo(GameState_CharacterSelect.GetInstance);
            Host.Run(() =>
            {
                // Clears fighters left by earlier tests, so PlayerList[0] is Ki and PlayerList[1]
                // is White.
                for (int i = 0; i < 4; i++)
                    Host.Game.RemovePlayer((PlayerIndex)i);
                Host.Game.AddPlayer<Player_Avatar_Ki>(PlayerIndex.One, null);
                Host.Game.AddPlayer<Player_White>(PlayerIndex.Two, null);
                // Starts the match directly, skipping Level Select.
                GameState_Playing.GetInstance().StartMatch(0);
            });
            Host.WaitForState<GameState_Playing>();
            Player kiPlayer = Host.Game.PlayerList[0], whitePlayer = Host.Game.PlayerList[1];
            Host.WaitUntil(() => GameState_Playing.GetInstance().CurrentMiniState == null &&
                kiPlayer.OnGround && whitePlayer.OnGround, 20, "both fighters standing");

            // the skinned clip plays: time advances within the looping clip, and the spheres move with the bones
            Func<Vector3[]> spheresAroundWhite = () =>
                whitePlayer.GetActivePlayerSpheres().Select(s => s.Center - whitePlayer.Center).ToArray();
            TimeSpan before = Host.Run(() => whitePlayer.AnimationPlayer.CurrentTime);
            Vector3[] posed = Host.Run(spheresAroundWhite);
            Host.WaitFrames(10);
            Assert.NotEqual(before, Host.Run(() => whitePlayer.AnimationPlayer.CurrentTime));
            Assert.NotEqual(posed, Host.Run(spheresAroundWhite));
            // Still below the clip's duration after ten frames, as the looping clip wraps instead
            // of stopping at its end.
            Assert.True(Host.Run(() => whitePlayer.AnimationPlayer.CurrentTime < whitePlayer.AnimationPlayer.CurrentClip.Duration));

            // a jump ends in MidAir, and the head sphere rises with the fighter
            float headY = Host.Run(() => whitePlayer.GetActivePlayerSpheres().First(s => s.BoneName == "Head").Center.Y);
            white.Tap(Pad.A); // leaving the ground plays Fall; the jump in the air plays Jump, then MidAir
            white.Tap(Pad.A);
            Assert.Equal(Player.AnimationType.Jump, Host.Run(() => AnimationOf(whitePlayer)));
            Host.WaitUntil(() => AnimationOf(whitePlayer) == Player.AnimationType.MidAir, 5, "White in MidAir");
            Assert.True(Host.Run(() => whitePlayer.GetActivePlayerSpheres().First(s => s.BoneName == "Head").Center.Y) > headY + 1);

            // the avatar fighter's jab clip plays through and returns to Idle
            Host.WaitUntil(() => AnimationOf(kiPlayer) == Player.AnimationType.Idle, 5, "Ki standing");
            ki.Tap(Pad.X);
            Assert.Equal(Player.AnimationType.Attack_Jab, Host.Run(() => AnimationOf(kiPlayer)));
            // Either state counts as back from the jab.
            Host.WaitUntil(() => AnimationOf(kiPlayer) == Player.AnimationType.Idle ||
                AnimationOf(kiPlayer) == Player.AnimationType.Bored, 5, "Ki back to Idle");

            ki.Tap(Pad.Start);
            ki.Tap(Pad.Back);
            Host.WaitForState<GameState_CharacterSelect>();
            // Only White leaves here; Ki stays joined for the next test to find and remove.
            Host.Run(() => Host.Game.RemovePlayer(PlayerIndex.Two));
        }
    }
}
