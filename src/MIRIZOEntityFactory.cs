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
    /// <summary>
    /// Makes the entities of the world (players and blocking volumes) and keeps the list of those
    /// that are in play: ActiveEntities is what every entity collides against (Entity3D.collideWithEntities).
    ///
    /// Arenas make their volumes here while they are built, so the list fills up with every arena that was
    /// ever built (the loading screen builds them all once). A match therefore starts with DeactivateVolumes(),
    /// then builds its arena: only the volumes made from then on are in play, with the joined fighters.
    /// </summary>
    public class MIRIZOEntityFactory
    {
        //==========
        //>CONSTANT
        //==========
        //>Depth (Z) of the arenas' volumes: deep enough that a fighter in the Z=0 plane
        // is always pushed out along X or Y, never along Z
        private const float VOLUME_DEPTH = 100.0f;

        //>Thickness of the semi-solid platforms (more than a fighter falls in one frame)
        private const float SEMISOLID_HEIGHT = 4.0f;

        //==========
        //>Singleton
        //==========
        private static MIRIZOEntityFactory instance;

        //==========
        //>FIELDS
        //==========
        private static List<Entity3D> activeEntities = new List<Entity3D>();

        //===========
        //>SINGLETON
        //===========
        public static MIRIZOEntityFactory GetInstance()
        {
            if (instance == null)
                instance = new MIRIZOEntityFactory();

            return instance;
        }

        private MIRIZOEntityFactory()
        {
        }

        //==============
        //>PROPERTIES
        //==============
        public static List<Entity3D> ActiveEntities
        {
            // This is the one shared list, not a copy. Whatever a caller changes in it changes
            // what every entity collides against.
            get { return activeEntities; }
        }

        //======================
        //>ENTITY MANAGEMENT
        //======================

        /// <summary>
        /// Takes every volume made so far out of play (those of every arena built until now), and every
        /// fighter that is no longer in Game1's player list. Call it right before building a match's arena.
        /// </summary>
        public void DeactivateVolumes()
        {
            // Edge blockers and hazard volumes are removed along with the solids. Fighters still
            // in PlayerList stay in play from one match to the next.
            activeEntities.RemoveAll(entity => !(entity is Player) ||
                                               !Game1.Instance.PlayerList.Contains((Player)entity));
        }

        private void addEntity(Entity3D entity)
        {
            // Adding an entity already in the list leaves a single entry. The check is a linear
            // search.
            if (!activeEntities.Contains(entity))
                activeEntities.Add(entity);
        }

        //==========
        //>PLAYERS
        //==========

        public T MakePlayer<T>(PlayerIndex playerIndex) where T : Player, new()
        {
            T player = new T();
            // The player index is set before the player enters the active list.
            player.AssignPlayerIndex(playerIndex);

            addEntity(player);
            return player;
        }

        //===================
        //>BLOCKING VOLUMES
        //===================

        public BlockingVolume_Solid MakeBV_Solid(Vector2 center, Vector2 size)
        {
            BlockingVolume_Solid volume = new BlockingVolume_Solid();
            // Volumes are centred on Z 0, the fighters' plane, and take the fixed VOLUME_DEPTH
            // whatever size is passed.
            volume.SetParameters(new Vector3(center, 0), new Vector3(size, VOLUME_DEPTH));
            addWithEdgeBlockers(volume);

            return volume;
        }

        public BlockingVolume_SemiSolid MakeBV_SemiSolid(Vector2 center, float width)
        {
            BlockingVolume_SemiSolid volume = new BlockingVolume_SemiSolid();
            // Only the width comes from the caller. The height is always SEMISOLID_HEIGHT.
            volume.SetParameters(new Vector3(center, 0), new Vector3(width, SEMISOLID_HEIGHT, VOLUME_DEPTH));
            addWithEdgeBlockers(volume);

            return volume;
        }

        public BlockingVolume_SemiSolid_Cloud MakeBV_SemiSolid_Cloud(Vector2 center, float width)
        {
            BlockingVolume_SemiSolid_Cloud volume = new BlockingVolume_SemiSolid_Cloud();
            volume.SetParameters(new Vector3(center, 0), new Vector3(width, SEMISOLID_HEIGHT, VOLUME_DEPTH));
            addWithEdgeBlockers(volume);

            return volume;
        }

        public BlockingVolume_HazardVolume MakeBV_HazardVolume(Vector2 center, Vector2 size)
        {
            BlockingVolume_HazardVolume volume = new BlockingVolume_HazardVolume();
            // Hazard volumes get no edge blockers, unlike solids and semi-solids.
            volume.SetParameters(new Vector3(center, 0), new Vector3(size, VOLUME_DEPTH));

            addEntity(volume);
            return volume;
        }

        public BlockingVolume_EdgeBlocker MakeBV_EdgeBlocker()
        {
            // Nothing is placed here. A blocker made this way stays wherever its own type leaves
            // it until something else moves it.
            BlockingVolume_EdgeBlocker volume = new BlockingVolume_EdgeBlocker();

            addEntity(volume);
            return volume;
        }

        /// <summary>
        /// Semi-solid and cloud volumes come through here as BlockingVolume_Solid, so they must
        /// derive from it.
        /// </summary>
        private void addWithEdgeBlockers(BlockingVolume_Solid volume)
        {
            volume.CreateEdgeBlockers();

            // One still update puts the edge blockers on the volume's top corners;
            // from then on BlockingVolume_Solid.Update keeps them there
            volume.Update(new GameTime());

            addEntity(volume);
        }
    }
}
