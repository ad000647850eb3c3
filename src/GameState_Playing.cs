/*
 * Runs a match. StartMatch builds the chosen arena, readies the joined players and switches to
 * this state, and Reset hides the fighters, clears particles, places the camera and opens with the
 * Get Ready mini state. Each frame updates the arena, the other entities and the live fighters,
 * resolves attack and hazard hits, then moves the camera and particles. A K.O. mini state opens
 * once one fighter or none is left. The 3D world is drawn before the fighters' HUD.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Rumble_2
{
    public class GameState_Playing : GameState
    {
        private static GameState_Playing instance;
#region "singleton Pattern"
        private GameState_Playing()
        {
            miniGameStatesAllowed = true;
        }
#endregion
        public static GameState_Playing GetInstance()
        {
            if (instance == null)
                instance = new GameState_Playing();
            return instance;
        }

        #region starting a match
        /// <summary>
        /// Builds the arena picked on the level select wheel, readies the joined players
        /// and opens the match. Called from the level select's loading thread.
        /// </summary>
        public void StartMatch(int arenaIndex)
        {
            //only the volumes the new arena makes may be active
            MIRIZOEntityFactory.GetInstance().DeactivateVolumes();

            // DeactivateVolumes has to come before this: it removes every non-player entity, and
            // only volumes made after it, such as those the factory makes while this arena is
            // built, stay in play.
            Game1.CurrentArena = makeArena(arenaIndex);
            Game1.CurrentArena.Reset();
            menuMusic = Game1.CurrentArena.Music;

            foreach (Player p in Game1.Instance.PlayerList)
            {
                if (p != null)
                    p.PrepareForMatch();
            }

            // The state switch comes last, once the arena and the players are ready.
            Game1.Instance.ChangeGameState(this);
        }

        private Arena makeArena(int arenaIndex)
        {
            switch (arenaIndex)
            {
                // Any value outside 0 to 6, negatives included, builds Arena_FrequencyShowdown.
                case 0: return new Arena_VoxelBattlefield();
                case 1: return new Arena_PluckySpace();
                case 2: return new Arena_GuppyGrass();
                case 3: return new Arena_ImpossibleGame();
                case 4: return new Arena_GrappleMountain();
                case 5: return new Arena_BleedManor();
                case 6: return new Arena_PluckyLava();
                default: return new Arena_FrequencyShowdown();
            }
        }

        public override void Reset()
        {
            base.Reset();

            //keep the fighters out of sight until they spawn
            foreach (Player p in Game1.Instance.PlayerList)
            {
                if (p != null)
                    p.MenuUpdate(Matrix.CreateTranslation(0, 0, 5000f), Game1.Camera, 0, new GameTime());
            }
            MIRIZOParticleEngine3D.GetInstance().ResetParticles();

            // The camera is snapped above the arena center at Z = 150 and updated once with an
            // empty GameTime, so its view matrix is rebuilt before the first frame is drawn.
            Game1.Camera.Snap(new Vector3(Game1.CurrentArena.ArenaCenter, 150f));
            Game1.Camera.Update(new GameTime());
            MIRIZO3DRenderHelper.Update();

            // The match opens under Get Ready, and checkForMatchOver does nothing while any mini
            // state is set.
            SetMiniState(MiniGameState_GetReady.GetInstance());
        }
        #endregion

        #region update / draw
        protected override void mainUpdate(GameTime gameTime)
        {
            // The arena updates first, so anything it moves this frame is in place before the
            // fighters update and before the hit checks run.
            Game1.CurrentArena.Update(gameTime);

            foreach (Entity3D entity in MIRIZOEntityFactory.ActiveEntities)
            {
                // Players are in ActiveEntities too; they are skipped here and updated below, and
                // only while alive.
                if (!(entity is Player))
                    entity.Update(gameTime);
            }

            foreach (Player p in Game1.Instance.PlayerList)
            {
                if (p != null && p.Alive)
                    p.Update(gameTime);
            }

            checkAttackCollisions();
            checkHazardCollisions();

            // The camera follows once hits are resolved, and the match-over check runs last so it
            // sees what this frame's hits did.
            Game1.Camera.Update(gameTime);
            MIRIZO3DRenderHelper.Update();
            MIRIZOParticleEngine3D.GetInstance().Update(gameTime);

            checkForMatchOver();

            base.mainUpdate(gameTime);
        }

        private void checkAttackCollisions()
        {
            // Every ordered pair of live players is visited. This tests two fighters' attacks
            // against each other from both sides and lets each fighter's attacks meet the other's
            // body spheres.
            foreach (Player attacker in Game1.Instance.PlayerList)
            {
                if (attacker == null || !attacker.Alive)
                    continue;

                foreach (Player defender in Game1.Instance.PlayerList)
                {
                    if (defender == null || defender == attacker || !defender.Alive)
                        continue;

                    foreach (CollisionSphere_Attack attackSphere in attacker.GetActiveAttackSpheres())
                    {
                        //attacks clash with each other first (the weaker one is cancelled)
                        foreach (CollisionSphere_Attack otherAttack in defender.GetActiveAttackSpheres())
                        {
                            if (attackSphere.CollidesWith(otherAttack))
                                attackSphere.OnCollision(otherAttack);
                        }

                        // An attack sphere that is not Relevant after the clash step never reaches
                        // the defender's body spheres.
                        if (!attackSphere.Relevant)
                            continue;

                        foreach (CollisionSphere_Player playerSphere in defender.GetActivePlayerSpheres())
                        {
                            if (attackSphere.CollidesWith(playerSphere))
                                attackSphere.OnCollision(playerSphere);
                        }
                    }
                }
            }
        }

        private void checkHazardCollisions()
        {
            // Hazards are tested only against the body spheres of live fighters, never against
            // their attack spheres.
            foreach (CollisionSphere_Hazard hazard in Game1.CurrentArena.SphereCollection_AllHazards)
            {
                foreach (Player p in Game1.Instance.PlayerList)
                {
                    if (p == null || !p.Alive)
                        continue;

                    foreach (CollisionSphere_Player playerSphere in p.GetActivePlayerSpheres())
                    {
                        if (hazard.CollidesWith(playerSphere))
                            hazard.OnCollision(playerSphere);
                    }
                }
            }
        }

        private void checkForMatchOver()
        {
            // Nothing is checked while a mini state is set, so Get Ready, pause or an open K.O.
            // screen cannot start K.O. again.
            if (CurrentMiniState != null)
                return;

            int playersAlive = 0;
            int survivor = -1;
            // Four slots are read by index. Example: only slot 2 alive gives playersAlive = 1 and
            // survivor = 2; if no one is alive, survivor stays -1 and is still passed as the
            // winner.
            for (int x = 0; x < 4; ++x)
            {
                Player p = Game1.Instance.PlayerList[x];
                if (p != null && p.Alive)
                {
                    playersAlive++;
                    survivor = x;
                }
            }

            if (playersAlive <= 1)
            {
                GameState_MatchOver.GetInstance().SetWinningPlayer(survivor);
                SetMiniState(MiniGameState_KO.GetInstance());
            }
        }

        protected override void mainDraw(SpriteBatch spriteBatch)
        {
            Game1.CurrentArena.Draw(spriteBatch);

            foreach (Entity3D entity in MIRIZOEntityFactory.ActiveEntities)
            {
                if (!(entity is Player))
                    entity.Draw();
            }

            foreach (Player p in Game1.Instance.PlayerList)
            {
                if (p != null && p.Alive)
                    p.Draw();
            }

            MIRIZOParticleEngine3D.GetInstance().Draw();

            spriteBatch.Begin();
            // HUDs are drawn for every joined fighter, alive or not, in one sprite batch after the
            // 3D scene so they sit on top.
            foreach (Player p in Game1.Instance.PlayerList)
            {
                if (p != null)
                    p.DrawHUD(spriteBatch);
            }
            spriteBatch.End();
        }
        #endregion

        #region Controls
        protected override void pressedStart(PlayerIndex playerIndex)
        {
            // Start from any controller opens the pause mini state over the match.
            SetMiniState(MiniGameState_Pause.GetInstance());
            MIRIZOAudioEngine.GetInstance().PlaySound("menu_OK");
        }
        #endregion
    }
}
