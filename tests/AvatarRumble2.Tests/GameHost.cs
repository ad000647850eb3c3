using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Avatar_Rumble_2;
using Microsoft.Xna.Framework;

namespace AvatarRumble2.Tests
{
    /// <summary>
    /// The one Game1 of the test run: Program.Main's `new Game1().Run()` on a thread of its own, in a real window
    /// (Xvfb). A component added to Game1.Components runs the tests' requests on the game's thread between frames
    /// and records every game state the game passes through.
    /// </summary>
    public sealed class GameHost
    {
        /// <summary>
        /// Lazy creates the one game on first use, so every test in the run shares one Game1 and
        /// whatever state earlier tests left in it.
        /// </summary>
        private static readonly Lazy<GameHost> instance = new Lazy<GameHost>(() => new GameHost());
        public static GameHost Instance { get { return instance.Value; } }

        private readonly ConcurrentQueue<Action> requests = new ConcurrentQueue<Action>();
        private readonly ManualResetEventSlim created = new ManualResetEventSlim();
        private readonly List<string> statesSeen = new List<string>();
        private Exception crash;

        public Game1 Game { get; private set; }
        public long Frame { get; private set; }
        public bool Exited { get; private set; }

        private GameHost()
        {
            // Game.Run blocks until the game exits, so it gets its own thread and the test thread
            // stays free to queue requests and wait.
            Thread thread = new Thread(() =>
            {
                try
                {
                    Game = new Game1();
                    Game.Components.Add(new Driver(Game, this));
                    // The constructor returns once Game1 and its Driver exist, before any frame
                    // has run; requests queued from then on wait until the Driver's first Update.
                    created.Set();
                    Game.Run();
                }
                catch (Exception e)
                {
                    crash = e;
                    // Set on failure too, or the constructor would wait forever; the crash is
                    // rethrown from there.
                    created.Set();
                }
                // Reached whether Run returned or threw; Run<T> then fails its waiting requests
                // instead of blocking.
                Exited = true;
            });
            // A background thread, so a game that never exits does not keep the test process
            // alive.
            thread.IsBackground = true;
            thread.Start();
            created.Wait();
            if (crash != null)
                throw new InvalidOperationException("Game1 did not start", crash);
        }

        /// <summary>The names of the game states in the order the game entered them.</summary>
        public string[] StatesSeen
        {
            // The Driver appends on the game thread, so readers take a copy under the same lock.
            get { lock (statesSeen) return statesSeen.ToArray(); }
        }

        /// <summary>Runs f on the game's thread between two frames and returns its result.</summary>
        public T Run<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            // done is set even when f throws, and the exception is carried back and rethrown on
            // the caller's thread.
            requests.Enqueue(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            // Waits in 50 ms slices so that a game that has stopped is noticed; a request queued
            // after that would never run.
            while (!done.Wait(50))
            {
                if (Exited || crash != null)
                    throw new InvalidOperationException("the game has stopped", crash);
            }
            if (error != null)
                throw new InvalidOperationException("failed on the game thread", error);
            return result;
        }

        public void Run(Action a)
        {
            Run(() => { a(); return 0; });
        }

        /// <summary>Waits until the condition, read on the game's thread, holds.</summary>
        public void WaitUntil(Func<bool> condition, double seconds, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            // Each check is one Run, so the condition is read between frames and one that holds
            // only briefly between two checks can be missed.
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("waited " + seconds + " s for " + what + "; state " + Run(() => StateName));
                Thread.Sleep(20);
            }
        }

        public void WaitFrames(int frames)
        {
            // The target is relative to the frame count read now, so WaitFrames(10) waits for at
            // least ten more Updates of the Driver.
            long until = Run(() => Frame) + frames;
            WaitUntil(() => Frame >= until, 30, frames + " frames");
        }

        /// <summary>Waits for the game to be in state T with its fade finished.</summary>
        public void WaitForState<T>(double seconds = 30) where T : GameState
        {
            // FadeAlpha 0 means the fade into the state has finished, so input reaches the state
            // itself.
            WaitUntil(() => Game.CurrentState is T && Game.FadeAlpha == 0, seconds, typeof(T).Name);
        }

        public string StateName
        {
            get { return Game.CurrentState == null ? "none" : Game.CurrentState.GetType().Name; }
        }

        private sealed class Driver : GameComponent
        {
            private readonly GameHost host;

            public Driver(Game game, GameHost host) : base(game)
            {
                this.host = host;
            }

            public override void Update(GameTime gameTime)
            {
                // Counted before the requests run, so a request reading Frame sees the number of
                // the current update.
                host.Frame++;
                string name = host.StateName;
                lock (host.statesSeen)
                {
                    // Only a change of state is recorded, so StatesSeen lists transitions, not one
                    // entry per frame.
                    if (host.statesSeen.Count == 0 || host.statesSeen[host.statesSeen.Count - 1] != name)
                        host.statesSeen.Add(name);
                }
                Action request;
                // Drains the whole queue in one Update, so several requests queued together all
                // run between the same two frames.
                while (host.requests.TryDequeue(out request))
                    request();
            }
        }
    }

    /// <summary>
    /// A gamepad for the game: an SDL virtual game controller, which MonoGame's GamePad sees as
    /// the next PlayerIndex. Buttons follow SDL's game controller order.
    /// </summary>
    public sealed class Pad
    {
        /// <summary>
        /// Indices follow SDL's game controller button order; all of them fit in the 15 buttons
        /// attached below.
        /// </summary>
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftShoulder = 9, RightShoulder = 10,
            DPadUp = 11, DPadDown = 12, DPadLeft = 13, DPadRight = 14;
        public const int LeftStickX = 0, LeftStickY = 1, RightTrigger = 5;

        private const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport(SDL)] private static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        private readonly GameHost host;
        private IntPtr handle;

        public PlayerIndex Index { get; private set; }

        private static readonly List<Pad> pads = new List<Pad>();

        /// <summary>The pad of the given player, attaching pads in order up to it.</summary>
        public static Pad Of(PlayerIndex index)
        {
            lock (pads)
            {
                // Each attached device becomes the next PlayerIndex, so pads are created strictly
                // in order: asking for Two first attaches One as well.
                while (pads.Count <= (int)index)
                    pads.Add(new Pad(GameHost.Instance, (PlayerIndex)pads.Count));
                return pads[(int)index];
            }
        }

        private Pad(GameHost host, PlayerIndex index)
        {
            this.host = host;
            Index = index;
            host.Run(() =>
            {
                // Type 1 is SDL's game controller joystick type; 6 axes and 15 buttons cover the
                // axis and button constants above, with no hats.
                int device = SDL_JoystickAttachVirtual(1, 6, 15, 0);
                handle = SDL_JoystickOpen(device);
            });
            // MonoGame finds the new device on its own, so the pad is not handed out until GamePad
            // reports it connected.
            host.WaitUntil(() => Microsoft.Xna.Framework.Input.GamePad.GetState(index).IsConnected, 10, "pad " + index);
        }

        public void Hold(int button, bool down)
        {
            Set(button, down);
            // Three frames give the game at least one update that reads the new button state.
            host.WaitFrames(3);
        }

        /// <summary>Sets a button without waiting for the game to see it.</summary>
        public void Set(int button, bool down)
        {
            host.Run(() => SDL_JoystickSetVirtualButton(handle, button, (byte)(down ? 1 : 0)));
        }

        /// <summary>Presses and releases a button, a few frames each, as a player taps it.</summary>
        public void Tap(int button)
        {
            Hold(button, true);
            Hold(button, false);
        }

        public void Tap(int button, int times)
        {
            for (int i = 0; i < times; i++)
                Tap(button);
        }

        /// <summary>Sets an axis: -1..1 (SDL's stick Y grows downwards; MonoGame flips it).</summary>
        public void Axis(int axis, float value)
        {
            // Scales -1..1 to SDL's short range, truncating toward zero: 0.6 gives 19660, 1 gives
            // 32767; the cast does not clamp values outside -1..1.
            host.Run(() => SDL_JoystickSetVirtualAxis(handle, axis, (short)(value * 32767)));
            host.WaitFrames(3);
        }
    }
}
