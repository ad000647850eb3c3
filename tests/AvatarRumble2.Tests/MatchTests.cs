using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Avatar_Rumble_2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarRumble2.Tests
{
    /// <summary>
    /// Jobs 8 (match), 9 (pause) and 10 (KO and match over), and the rules the match rests on
    /// (J11_R_*: they run after the jobs' own tests and before the exit test Z_*). Each test reaches its match
    /// from wherever the game is, as a player does: Character Select, pad 1 joins Ki, pad 2 joins Sword, A opens
    /// Level Select, the wheel is turned with the pad and A starts the match.
    /// </summary>
    public partial class GameTests
    {
        /// <summary>
        /// Must be in the order of Level Select's wheel: StartMatchFromCharacterSelect compares the
        /// arena's type name with the entry at the wheel index.
        /// </summary>
        private static readonly string[] MatchArenaNames =
        {
            "Arena_VoxelBattlefield", "Arena_PluckySpace", "Arena_GuppyGrass", "Arena_ImpossibleGame",
            "Arena_GrappleMountain", "Arena_BleedManor", "Arena_PluckyLava", "Arena_FrequencyShowdown",
        };

        private static Pad PadKi { get { return Pad.Of(PlayerIndex.One); } }
        private static Pad PadSword { get { return Pad.Of(PlayerIndex.Two); } }
        private static GameState_Playing PlayingState { get { return GameState_Playing.GetInstance(); } }

        /// <summary>Fighter i (game thread only).</summary>
        private static Player Fighter(int i) { return Game1.Instance.PlayerList[i]; }

        #region getting to a match

        /// <summary>Lets go of what a failed test may have left held (A, the left stick).</summary>
        private static void ReleaseFightPads()
        {
            foreach (Pad pad in new[] { PadKi, PadSword })
            {
                // Pad state is read on the game thread, and only what is still held is released,
                // to spare the wait frames.
                GamePadState state = Host.Run(() => GamePad.GetState(pad.Index));
                if (state.Buttons.A == ButtonState.Pressed)
                    pad.Hold(Pad.A, false);
                if (state.ThumbSticks.Left != Vector2.Zero)
                    pad.Axis(Pad.LeftStickX, 0);
            }
        }

        /// <summary>Character Select with nobody joined (joined pads leave with B).</summary>
        private static void EnterCharacterSelectWithNobodyJoined()
        {
            ReleaseFightPads();
            // Jumps straight to Character Select from any state rather than navigating there.
            Host.Run(() => Game1.Instance.ChangeGameState(GameState_CharacterSelect.GetInstance()));
            Host.WaitForState<GameState_CharacterSelect>();
            for (int i = 0; i < 4; i++)
            {
                if (Host.Run(() => Fighter(i) != null))
                    Pad.Of((PlayerIndex)i).Tap(Pad.B);
            }
            Assert.True(Host.Run(() => Game1.Instance.PlayerList.All(p => p == null)));
        }

        /// <summary>Moves a pad's Character Select cursor with the D-pad: row 4 is the fighters (column 0 Ki,
        /// 1 Sword), rows 0..3 the match options.</summary>
        private static void MoveCharacterSelectCursor(PlayerIndex who, int row, int column)
        {
            GameState_CharacterSelect cs = GameState_CharacterSelect.GetInstance();
            Pad pad = Pad.Of(who);
            int y = Host.Run(() => Field<List<int>>(cs, "itemSelectedY")[(int)who]);
            // One tap moves one row, so from row 1 to row 4 this taps DPadDown three times.
            pad.Tap(y < row ? Pad.DPadDown : Pad.DPadUp, Math.Abs(row - y));
            if (row != 4)
                return;
            int x = Host.Run(() => Field<List<int>>(cs, "itemSelectedX")[(int)who]);
            // Columns are moved only on the fighters' row.
            pad.Tap(x < column ? Pad.DPadRight : Pad.DPadLeft, Math.Abs(column - x));
        }

        private static void JoinKiAndSword()
        {
            MoveCharacterSelectCursor(PlayerIndex.One, 4, 0);
            PadKi.Tap(Pad.A);
            MoveCharacterSelectCursor(PlayerIndex.Two, 4, 1);
            PadSword.Tap(Pad.A);
            // Pad 1 takes slot 0 and pad 2 slot 1, which Fighter(0) and Fighter(1) rely on.
            Assert.True(Host.Run(() => Fighter(0) is Player_Avatar_Ki && Fighter(1) is Player_Avatar_Sword));
        }

        /// <summary>From Character Select with Ki and Sword joined: A, the wheel to the arena, A; then waits until
        /// Get Ready has closed and both fighters have spawned and stand on the arena.</summary>
        private static void StartMatchFromCharacterSelect(int arena)
        {
            PadKi.Tap(Pad.A);
            Host.WaitForState<GameState_LevelSelect>();
            // The shortest way round the eight-slot wheel; the second modulo makes C#'s negative
            // remainder positive. From slot 6 to arena 1: (1 - 6) % 8 = -5, then 3, so three taps
            // right; from 1 to 6 it is 5, so three taps left.
            int turns = ((arena - Host.Run(() => GameState_LevelSelect.GetInstance().ItemSelected)) % 8 + 8) % 8;
            if (turns <= 4)
                PadKi.Tap(Pad.DPadRight, turns);
            else
                PadKi.Tap(Pad.DPadLeft, 8 - turns);
            Assert.Equal(arena, Host.Run(() => GameState_LevelSelect.GetInstance().ItemSelected));
            PadKi.Tap(Pad.A);
            // The longer limit covers loading the arena.
            Host.WaitForState<GameState_Playing>(60);
            Assert.Equal(MatchArenaNames[arena], Host.Run(() => Game1.CurrentArena.GetType().Name));
            Host.WaitUntil(() => PlayingState.CurrentMiniState == null, 10, "Get Ready to close");
            WaitUntilBothFightersStand();
        }

        /// <summary>A fresh match of Ki (pad 1) and Sword (pad 2) on the arena of wheel index arena.</summary>
        private static void StartKiSwordMatch(int arena)
        {
            EnterCharacterSelectWithNobodyJoined();
            JoinKiAndSword();
            StartMatchFromCharacterSelect(arena);
        }

        /// <summary>Reuses a running match on the arena if both fighters are in it, else starts one.</summary>
        private static void EnsureKiSwordMatch(int arena)
        {
            ReleaseFightPads();
            // Read in one Run, so all the conditions hold in the same frame. Lives above 1 leave a
            // life to lose, so a test that takes one does not end the reused match.
            bool running = Host.Run(() => Game1.Instance.CurrentState == PlayingState && Game1.Instance.FadeAlpha == 0 &&
                PlayingState.CurrentMiniState == null && Game1.CurrentArena.GetType().Name == MatchArenaNames[arena] &&
                Fighter(0) is Player_Avatar_Ki && Fighter(1) is Player_Avatar_Sword && Fighter(2) == null &&
                Fighter(3) == null && Fighter(0).Lives > 1 && Fighter(1).Lives > 1 && Fighter(0).Alive &&
                Fighter(1).Alive);
            if (running)
                WaitUntilBothFightersStand();
            else
                StartKiSwordMatch(arena);
        }

        /// <summary>Both fighters spawned (in the arena's plane, Z 0) and standing.</summary>
        private static void WaitUntilBothFightersStand()
        {
            Host.WaitUntil(() => Enumerable.Range(0, 2).All(i =>
                Fighter(i).Alive && Fighter(i).Center.Z == 0 && Fighter(i).OnGround), 10, "both fighters to stand");
        }

        /// <summary>Quits a match as a player does: Start, then Back.</summary>
        private static void QuitMatchWithStartBack()
        {
            PadKi.Tap(Pad.Start);
            // Start opens the pause mini state, where Back quits to Character Select.
            Assert.IsType<MiniGameState_Pause>(Host.Run(() => PlayingState.CurrentMiniState));
            PadKi.Tap(Pad.Back);
            Host.WaitForState<GameState_CharacterSelect>();
        }

        /// <summary>Does act, checking the condition after the update of every frame from before act until it
        /// holds (polling between frames could miss a short moment).</summary>
        private static void ActAndWatchEveryFrame(Action act, Func<bool> condition, double seconds, string what)
        {
            EveryFrameWatch watch = new EveryFrameWatch(condition);
            // Added before act, so the frame in which the condition first holds is seen; removed
            // in finally so a failed test does not leave it on the shared game.
            Host.Run(() => Game1.Instance.Components.Add(watch));
            try
            {
                act();
                Host.WaitUntil(() => watch.Done, seconds, what);
            }
            finally
            {
                Host.Run(() => Game1.Instance.Components.Remove(watch));
            }
        }

        private sealed class EveryFrameWatch : GameComponent
        {
            private readonly Func<bool> condition;
            public bool Done;

            public EveryFrameWatch(Func<bool> condition) : base(Game1.Instance)
            {
                this.condition = condition;
            }

            public override void Update(GameTime gameTime)
            {
                // Once true it stays true and the condition is not read again, so side effects in
                // the condition happen only in the first frame that holds.
                if (!Done)
                    Done = condition();
            }
        }

        #endregion

        #region fighting

        /// <summary>Puts a fighter at a place, at rest (on the game thread).</summary>
        private static void PlaceFighter(int fighter, Vector3 at)
        {
            Host.Run(() =>
            {
                Fighter(fighter).Center = at;
                // Zeroed so the fighter does not carry his earlier motion into the new place.
                Fighter(fighter).Velocity = Vector3.Zero;
            });
        }

        private static float PadRumbleTimer(int pad)
        {
            // Indexed by pad, the first pad at 0.
            return Field<RumbleInfo[]>(MIRIZORumbleEngine.GetInstance(), "rumbleInfoList")[pad].RumbleTimer;
        }

        /// <summary>Ki steps in just left of Sword (who faces left) and Sword jabs with pad 2's X. Returns Ki's X
        /// before the hit and pad 1's rumble timer in the frame Ki is hurt.</summary>
        private static (float kiX, float rumble) SwordJabsKi()
        {
            PlaceFighter(0, Host.Run(() => Fighter(1).Center) + new Vector3(-4.5f, 1, 0));
            WaitUntilBothFightersStand();
            int health = Host.Run(() => Fighter(0).Health);
            float x = Host.Run(() => Fighter(0).Center.X);
            // Pad 1 must not be rumbling yet, so a nonzero timer later comes from this hit.
            Assert.Equal(0f, Host.Run(() => PadRumbleTimer(0)));
            float rumble = 0;
            ActAndWatchEveryFrame(() => PadSword.Tap(Pad.X), () =>
            {
                if (Fighter(0).Health >= health)
                    return false;
                // Read in the first frame of the hurt, before the timer can run down.
                rumble = PadRumbleTimer(0);
                return true;
            }, 5, "Sword's jab to hurt Ki");
            return (x, rumble);
        }

        #endregion

        [Fact]
        public void J08_AllArenasStartFromLevelSelectWithTheirMusicOwnVolumesAndStandingFighters()
        {
            Guide.SetTrialModeForTests(false);
            try
            {
                EnterCharacterSelectWithNobodyJoined();
                JoinKiAndSword();
                for (int arena = 0; arena < 8; arena++)
                {
                    // Arena entities that are not fighters, from before this match, so a leftover
                    // from the previous arena can be found.
                    HashSet<Entity3D> before = Host.Run(() => new HashSet<Entity3D>(
                        MIRIZOEntityFactory.ActiveEntities.Where(e => !(e is Player))));
                    StartMatchFromCharacterSelect(arena);
                    Host.Run(() =>
                    {
                        string music = Game1.CurrentArena.Music;
                        Assert.StartsWith("Music_", music);
                        Assert.NotEqual("Music_Menu", music);
                        Assert.Equal(music, MIRIZOAudioEngine.GetInstance().CurrentMusic);

                        List<Entity3D> active = MIRIZOEntityFactory.ActiveEntities;
                        Assert.NotEmpty(active.Where(e => e is BlockingVolume));
                        // None of the earlier arena's entities may be active again after the new
                        // arena loads.
                        Assert.Empty(active.Where(before.Contains));
                        Assert.Equal(active.Count, active.Distinct().Count());
                        // Every active fighter is one of the joined players.
                        Assert.All(active.OfType<Player>(), p => Assert.Contains(p, Game1.Instance.PlayerList));
                        for (int i = 0; i < 2; i++)
                            Assert.InRange(Fighter(i).Center.X, Game1.CurrentArena.SpawnLocations[i].X - 1,
                                Game1.CurrentArena.SpawnLocations[i].X + 1);
                    });
                    // Back to Character Select with Ki and Sword still joined, which the next
                    // iteration needs, as they join only once.
                    QuitMatchWithStartBack();
                }
            }
            finally
            {
                // Restored even on failure, since the setting stays in the shared game for later
                // tests.
                Guide.SetTrialModeForTests(true);
            }
        }

        [Fact]
        public void J08_MatchStickMovesAJumpsAndXHitsWithKnockBackAndRumble()
        {
            StartKiSwordMatch(0);

            Vector3 start = Host.Run(() => Fighter(0).Center);
            // About 60% of full tilt, 19660 on SDL's axis.
            PadKi.Axis(Pad.LeftStickX, 0.6f);
            Host.WaitUntil(() => Fighter(0).Center.X > start.X + 1, 3, "Ki to walk right");
            PadKi.Axis(Pad.LeftStickX, -0.6f);
            float right = Host.Run(() => Fighter(0).Center.X);
            Host.WaitUntil(() => Fighter(0).Center.X < right - 1, 3, "Ki to walk left");
            PadKi.Axis(Pad.LeftStickX, 0);
            WaitUntilBothFightersStand();

            float ground = Host.Run(() => Fighter(0).Center.Y);
            PadKi.Tap(Pad.A);
            Host.WaitUntil(() => Fighter(0).Center.Y > ground + 2, 3, "Ki to jump");
            WaitUntilBothFightersStand();

            var hit = SwordJabsKi();
            Assert.True(hit.rumble > 0, "pad 1 rumbles when Ki is hit");
            // Knocked to lower X, because Ki stands left of Sword.
            Host.WaitUntil(() => Fighter(0).Center.X < hit.kiX - 1, 3, "Ki to be knocked back, away from Sword");

            // X pressed again in each jab's combo window: the first, second and third jab
            Host.WaitUntil(() => AnimationOf(Fighter(0)) == Player.AnimationType.Idle, 10, "Ki standing");
            foreach (Player.AnimationType jab in new[] { Player.AnimationType.Attack_Jab, Player.AnimationType.Attack_Jab2 })
            {
                PadKi.Tap(Pad.X);
                Assert.Equal(jab, Host.Run(() => AnimationOf(Fighter(0))));
                // customAnimations is indexed by the AnimationType's value; past 150 ms the next X
                // counts as the combo's next jab.
                Host.WaitUntil(() => Field<IAvatarAnimation[]>(Fighter(0), "customAnimations")[(int)jab]
                    .CurrentPosition.TotalMilliseconds > 150, 3, "Ki's jab in its combo window");
            }
            PadKi.Tap(Pad.X);
            Assert.Equal(Player.AnimationType.Attack_Jab3, Host.Run(() => AnimationOf(Fighter(0))));
        }

        [Fact]
        public void J09_StartPausesAndFreezesTheFightStartResumesStartThenBackQuits()
        {
            EnsureKiSwordMatch(0);
            // Ki walks; Start pauses the match in mid-stride
            PadKi.Axis(Pad.LeftStickX, 0.6f);
            // Ki must be moving when Start is pressed, so a frozen position shows the pause.
            Host.WaitUntil(() => Fighter(0).Velocity.X > 0.2f, 3, "Ki to walk");
            PadKi.Tap(Pad.Start);
            Assert.IsType<MiniGameState_Pause>(Host.Run(() => PlayingState.CurrentMiniState));
            Vector3 paused = Host.Run(() => Fighter(0).Center);
            Host.WaitFrames(20);
            // Twenty frames without any change of position, so the fight is frozen.
            Assert.Equal(paused, Host.Run(() => Fighter(0).Center));

            PadKi.Tap(Pad.Start);
            Assert.Null(Host.Run(() => PlayingState.CurrentMiniState));
            Host.WaitUntil(() => Fighter(0).Center.X > paused.X + 1, 3, "Ki to walk on");
            // Stick released before quitting, so it is not left held for the next test.
            PadKi.Axis(Pad.LeftStickX, 0);

            QuitMatchWithStartBack();
        }

        [Fact]
        public void J10_LastOneStandingGetsKOThenMatchOverWithTheWinnerAndASecondMatchStartsCleanly()
        {
            GameState_CharacterSelect cs = GameState_CharacterSelect.GetInstance();
            // The lives option and MAX_LIVES are saved here and put back in finally, since the
            // game is shared.
            int livesOption = Host.Run(() => Field<int>(cs, "optionLives"));
            int maxLives = Game1.MAX_LIVES;
            Guide.SetTrialModeForTests(false);
            try
            {
                // one life each, chosen with pad 1 on Character Select's lives option (row 0)
                EnterCharacterSelectWithNobodyJoined();
                MoveCharacterSelectCursor(PlayerIndex.One, 0, 0);
                // Taps left once per step of the option, bringing it to the step that gives one
                // life (checked below).
                PadKi.Tap(Pad.DPadLeft, livesOption);
                Host.WaitFrames(2);
                Assert.Equal(1, Host.Run(() => Game1.MAX_LIVES));
                JoinKiAndSword();
                StartMatchFromCharacterSelect(0);
                Assert.Equal(1, Host.Run(() => Fighter(1).Lives));

                // Sword runs off the right of the arena, past the blast line
                long koFrame = 0, matchOverFrame = 0;
                PadSword.Axis(Pad.LeftStickX, 1);
                // The assignment inside the condition records the frame in which Sword is first
                // seen dead; it is read on the game thread.
                Host.WaitUntil(() => !Fighter(1).Alive && (koFrame = Host.Frame) > 0, 15,
                    "Sword to run past the blast line");
                PadSword.Axis(Pad.LeftStickX, 0);
                Assert.IsType<MiniGameState_KO>(Host.Run(() => PlayingState.CurrentMiniState));
                Host.WaitUntil(() => Game1.Instance.CurrentState is GameState_MatchOver &&
                    (matchOverFrame = Host.Frame) > 0, 10, "Match Over");
                // K.O. shows for 2 s (125 updates of 16 ms), then the fade to Match Over (about 28)
                Assert.InRange(matchOverFrame - koFrame, 120, 180);
                Host.WaitForState<GameState_MatchOver>();
                Host.WaitFrames(2);
                // Compared on the world transforms: Ki stands more than 5 above Sword.
                Assert.True(Host.Run(() => Fighter(0).Transforms.Translation.Y > Fighter(1).Transforms.Translation.Y + 5),
                    "the winner, Ki, stands raised");

                PadKi.Tap(Pad.A);
                Host.WaitForState<GameState_CharacterSelect>();

                // the same two, still joined, play again: everyone back in full
                StartMatchFromCharacterSelect(0);
                Host.WaitFrames(10);
                Host.Run(() =>
                {
                    Assert.Null(PlayingState.CurrentMiniState);
                    for (int i = 0; i < 2; i++)
                    {
                        Assert.True(Fighter(i).Alive);
                        Assert.Equal(Game1.MAX_LIVES, Fighter(i).Lives);
                        Assert.Equal(Game1.MAX_HEALTH, Fighter(i).Health);
                        Assert.Equal(0, Fighter(i).Score);
                    }
                });
                QuitMatchWithStartBack();
            }
            finally
            {
                PadSword.Axis(Pad.LeftStickX, 0);
                // Written on the game thread through reflection; MAX_LIVES is a static field and
                // is set directly.
                Host.Run(() => GameField(cs, "optionLives").SetValue(cs, livesOption));
                Game1.MAX_LIVES = maxLives;
                Guide.SetTrialModeForTests(true);
            }
        }

        [Fact]
        public void J11_R_BlastLineTakesALifeTheLastAttackerScoresAndTheFighterRespawnsInvincible()
        {
            EnsureKiSwordMatch(0);
            SwordJabsKi();
            int lives = Host.Run(() => Fighter(0).Lives);
            // past two blast lines at once (a corner): still one life and one point
            PlaceFighter(0, new Vector3(Host.Run(() => Game1.CurrentArena.BlastLine_MinX) - 5, Host.Run(() => Game1.CurrentArena.BlastLine_MinY) - 5, 0));
            // The same life counts whichever of the two lines is crossed.
            Host.WaitUntil(() => Fighter(0).Lives == lives - 1, 2, "Ki to lose a life");
            // Sword scores as Ki's last attacker, from the jab just above.
            Assert.Equal(1, Host.Run(() => Fighter(1).Score));
            Assert.Equal(0, Host.Run(() => Fighter(0).Score));

            // Health above 0 in the arena's plane marks the respawn.
            Host.WaitUntil(() => Fighter(0).Center.Z == 0 && Fighter(0).Health > 0, 5, "Ki to respawn");
            Host.Run(() =>
            {
                Assert.True(Fighter(0).IsInvincible());
                Assert.Equal(Game1.MAX_HEALTH, Fighter(0).Health);
                Vector2 spawn = Game1.CurrentArena.SpawnLocations[0];
                Assert.InRange(Fighter(0).Center.X, spawn.X - 2, spawn.X + 2);
            });
        }

        [Fact]
        public void J11_R_VolumesPushOutHoldFromAboveAndLetPassFromBelow()
        {
            EnsureKiSwordMatch(0);

            // Voxel Battlefield: a solid floor (top at Y 0) and a semi-solid platform at (0, 35), Y 33 to 37
            PlaceFighter(0, new Vector3(0, 3, 0));     // feet 4.5 deep in the floor
            // MinY near 0 puts the feet on the floor's top.
            Host.WaitUntil(() => Fighter(0).OnGround && Math.Abs(Fighter(0).MinY) < 0.5f, 3,
                "Ki to be pushed up onto the floor");
            Host.WaitFrames(30);
            Host.Run(() =>
            {
                Assert.True(Fighter(0).OnGround);
                Assert.InRange(Fighter(0).MinY, -0.5f, 0.5f);
                // X is unchanged: the floor pushes up only, never sideways.
                Assert.Equal(0f, Fighter(0).Center.X);
            });

            // jump and jump again, up through the platform from below; then it holds Ki from above
            bool cameUpThrough = false;
            ActAndWatchEveryFrame(() =>
            {
                PadKi.Hold(Pad.A, true);
                Host.WaitUntil(() => Fighter(0).MinY > 12, 3, "Ki to jump");
                PadKi.Hold(Pad.A, false);
                PadKi.Hold(Pad.A, true);
                Host.WaitUntil(() => Fighter(0).MinY > 38, 3, "Ki to rise above the platform");
                PadKi.Hold(Pad.A, false);
            }, () =>
            {
                Player ki = Fighter(0);
                // Latched: once Ki is seen moving up while his body spans the platform, it stays
                // true.
                cameUpThrough |= ki.Velocity.Y > 0 && ki.MinY < 33 && ki.MaxY > 36;
                return cameUpThrough && ki.MinY > 36 && ki.OnGround;
            }, 8, "Ki to come up through the platform and land on it");
            Host.WaitFrames(10);
            Host.Run(() =>
            {
                Assert.True(Fighter(0).OnGround);
                // Feet on the platform's top at 37.
                Assert.InRange(Fighter(0).MinY, 36.5f, 37.5f);
            });

            // a fighter a little in front of the floor's middle on Z is still pushed up, not far out along Z
            PlaceFighter(0, new Vector3(0, 3, -1));
            Host.WaitUntil(() => Fighter(0).OnGround && Math.Abs(Fighter(0).MinY) < 0.5f, 3,
                "Ki, off the floor's middle on Z, to be pushed up onto the floor");
            // Z is left at -1; the push moved Ki only up.
            Assert.Equal(-1f, Host.Run(() => Fighter(0).Center.Z));
            // With 4.5 from center to feet (center 3, feet at -1.5), this puts the feet 3 above
            // the floor, from where Ki falls back onto it.
            PlaceFighter(0, new Vector3(0, 7.5f, 0));
        }

        [Fact]
        public void J11_R_HazardSphereHurtsAndKnocksBack()
        {
            bool hazards = Game1.HAZARDS_ON;
            // A static switch, saved and restored in the outer finally.
            Game1.HAZARDS_ON = true;
            try
            {
                EnsureKiSwordMatch(1);
                // Plucky Space moves its spiked ball (a CollisionSphere_Hazard) to ballCenter1 each frame
                Arena arena = Host.Run(() => Game1.CurrentArena);
                // The arena moves its ball to this field each frame, so setting it moves the ball;
                // the inner finally puts it back.
                FieldInfo ball = GameField(arena, "ballCenter1");
                Vector3 parked = Host.Run(() => (Vector3)ball.GetValue(arena));
                Vector3 ki = Host.Run(() => Fighter(0).Center);
                int health = Host.Run(() => Fighter(0).Health);
                try
                {
                    // Below and left of Ki, so the knockback goes up and right, as checked below.
                    Host.Run(() => ball.SetValue(arena, ki + new Vector3(-6, -4, 0)));    // below left of Ki
                    Host.WaitUntil(() => Fighter(0).Health < health, 3, "the spiked ball to hurt Ki");
                }
                finally
                {
                    Host.Run(() => ball.SetValue(arena, parked));
                }
                // One hit takes 20 health.
                Assert.Equal(health - 20, Host.Run(() => Fighter(0).Health));
                Host.WaitUntil(() => Fighter(0).Center.X > ki.X + 2 && Fighter(0).Center.Y > ki.Y + 2, 3,
                    "Ki to be knocked up and away from the ball");
            }
            finally
            {
                Host.WaitFrames(2);     // the arena has taken the ball away again
                Game1.HAZARDS_ON = hazards;
            }
        }
    }
}
