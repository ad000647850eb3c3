/*
 * Shows a loading screen with a progress bar while a worker thread constructs each arena and
 * player type once, then hands control to the main menu. mainUpdate waits out a short delay so the
 * loading art gets drawn, then starts the worker a single time. The worker raises a shared counter
 * after each construction, and mainDraw reads that counter under the same lock to size the bar.
 * When the last object is built, the worker itself switches the game to the main menu singleton.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;
namespace Avatar_Rumble_2
{
    public class GameState_Loading : GameState
    {
        private static GameState_Loading instance;
        Texture2D texture_loading;
        /// <summary>
        /// Guards assetsLoadedCounter, which the worker thread writes and the draw code reads.
        /// </summary>
        private object threadLocker = new Object();
        private int assetsLoadedCounter = 0;
        /// <summary>
        /// Counts down by elapsed milliseconds. Reaching zero or below starts the load and pins the
        /// value at zero, so the start branch cannot run again for this instance.
        /// </summary>
        private int loadTimer = 250;//start loading in 250 milliseconds -> so artwork has time to draw.
        private GameState_Loading()
        {
        }
        public static GameState_Loading GetInstance()
        {
            if (instance == null)
            {
                instance = new GameState_Loading();
            }
            return instance;
        }
        protected override void loadContent()
        {
            texture_loading = Game1.Instance.Content.Load<Texture2D>("Menus/Loading/loading");
        }
        protected override void mainUpdate(GameTime gameTime)
        {
            if (loadTimer > 0)
            {
                loadTimer -= gameTime.ElapsedGameTime.Milliseconds;
                // With 16 ms frames the value goes 250, 234, and so on down to 10, then -6. That
                // is clamped to 0 and fires the load on the sixteenth frame.
                if (loadTimer <= 0)
                {
                    loadTimer = 0;
                    cacheGameData();
                }
            }
            base.mainUpdate(gameTime);
        }


        #region thread loading


        private void cacheGameData()
        {
            // Each object is built only for what its constructor does; the instances overwrite one
            // another and are not kept. The counter rises after each constructor returns, 16 times
            // in all.
            ThreadStart load = new ThreadStart(() =>
            {
                Thread currentThread = Thread.CurrentThread;
                // Pins the worker to hardware thread 5 through the XNA SetProcessorAffinity call.
                currentThread.SetProcessorAffinity(new int[] { 5 });
                
                
                Player storePlayer;
                Arena storeArena;

                storeArena = new Arena_BleedManor();
                lock(threadLocker)
                { assetsLoadedCounter++; }

                storeArena = new Arena_VoxelBattlefield();
                lock(threadLocker)
                { assetsLoadedCounter++; }

                storePlayer = new Player_Wryn();
                lock(threadLocker)
                { assetsLoadedCounter++; }

                storeArena = new Arena_GuppyGrass();
                lock(threadLocker)
                { assetsLoadedCounter++; }
                
                storePlayer = new Player_Avatar_Fists();
                lock(threadLocker)
                { assetsLoadedCounter++ ; };

                storeArena = new Arena_FrequencyShowdown();
                lock(threadLocker)
                { assetsLoadedCounter++; }
                
                storePlayer = new Player_GrappleBoy();
                lock(threadLocker)
                { assetsLoadedCounter++ ; };


                storeArena = new Arena_ImpossibleGame();
                lock(threadLocker)
                { assetsLoadedCounter++; }
                
                storePlayer = new Player_Avatar_Hammer();
                lock(threadLocker)
                { assetsLoadedCounter++ ; };


                storeArena = new Arena_GrappleMountain();
                lock(threadLocker)
                { assetsLoadedCounter++; }
                
                

                storePlayer = new Player_Plucky();
                lock(threadLocker)
                { assetsLoadedCounter++ ; };
                
                storePlayer = new Player_Avatar_Ki();
                lock(threadLocker)
                { assetsLoadedCounter++; }

                storePlayer = new Player_White();
                lock(threadLocker)
                { assetsLoadedCounter++ ; };
                
                storePlayer = new Player_Avatar_Sword();
                lock(threadLocker)
                { assetsLoadedCounter++ ; };

                storeArena = new Arena_PluckyLava();
                lock(threadLocker)
                { assetsLoadedCounter++; }

                storeArena = new Arena_PluckySpace();
                lock(threadLocker)
                { assetsLoadedCounter++; }

                // This is the only way off this screen, and it runs only after all 16 increments.
                Game1.Instance.ChangeGameState(GameState_MainMenu.GetInstance());
            });


            Thread t = new Thread(load);
            t.Start();
            
        }
        #endregion

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            //how much has been loaded? SpriteBatch begin:
            spriteBatch.Begin();
            spriteBatch.Draw(texture_loading, Vector2.Zero, Color.White);

            lock (threadLocker)//threadlock happens when accessing 'assetsLoadedCount'
            {
                spriteBatch.Draw(Game1.EmptyTexture, new Rectangle(248, 598, 800, 32), Color.Gray);
                // The bar grows 50 pixels per finished object. After 5 objects it is 250 wide;
                // after all 16 it is 800 wide and exactly fills the gray track drawn above.
                spriteBatch.Draw(Game1.EmptyTexture, new Rectangle(248, 598,
                    50 * assetsLoadedCounter, 32), Color.White);

            }

            //spriteBatch End
            spriteBatch.End();
            base.mainDraw(spriteBatch);

        }
    }
}
