using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace Inflamous.Logic
{
    /// <summary>
    /// Hash table of the entities on screen to enable fast look-ups of near-ness.
    /// </summary>
    class EntityHash : IComparer<Entity>
    {
        List<Entity> entitiesList = new List<Entity>();

        /// <summary>
        /// Cells are 96 units wide; an entity at x = 200 goes in column 2.
        /// </summary>
        private const float CellSize = 96f; //size of each cell in the hash
        private const float CellSizeInv = 1 / CellSize; //inverse size of the cells

        private Dictionary<Int64, List<Entity>> hash;

        private Stage stage;
        /// <summary>
        /// Creates a new EntityHash object
        /// </summary>
        /// <param name="stage">Stage in which the game is being played</param>
        public EntityHash(Stage stage)
        {
            hash = new Dictionary<long, List<Entity>>(1024);
            this.stage = stage;
        }

        /// <summary>
        /// Updates the hash to reflect the new entities' positions.
        /// </summary>
        public void Update()
        {
            FillHash();
        }

        /// <summary>
        /// Adds an entity to the hash
        /// </summary>
        /// <param name="entity">entity to be added</param>
        private void AddEntity(Entity entity)
        {
            // The cast truncates toward zero, so cells -1 and 0 both map to 0 and that column is
            // twice as wide around the origin.
            int xCell = (int)(entity.Position.X * CellSizeInv);
            int yCell = (int)(entity.Position.Y * CellSizeInv);

            long key = PairID.GetHash(xCell, yCell);

            List<Entity> entityList;
            if (!hash.TryGetValue(key, out entityList))
            {
                entityList = new List<Entity>(20);
                hash.Add(key, entityList);
            }
            entityList.Add(entity);
        }

        /// <summary>
        /// Fills the hash with the current entities on screen
        /// </summary>
        private void FillHash()
        {
            // Lists are cleared but kept, so cells once used keep their memory from frame to
            // frame.
            foreach (List<Entity> entityList in hash.Values)
            {
                entityList.Clear();
            }

            // The player and the victims go in the hash; other entities are never returned by
            // queries.
            AddEntity(stage.Player);
            foreach (Victim v in stage.Victims)
            {
                AddEntity(v);
            }
        }

        /// <summary>
        /// Gets all the entities near the specified entity using the specified radius.
        /// </summary>
        /// <param name="e">entity to calculate the nearness from</param>
        /// <param name="radius">radius of the radar (for distance calculation)</param>
        /// <returns>all the entitis near the entity</returns>
        public List<Entity> GetNearEntities(Entity e, float radius)
        {
            return GetNearEntities(e, radius, false);
        }

        public List<Entity> GetNearEntities(Entity e, float radius, bool sort)
        {
            // All queries return the same list instance, so a later call wipes the results of an
            // earlier one.
            entitiesList.Clear();

            float radiusPow = radius * radius;

            // Every cell overlapping the square around the radius is scanned, then exact distance
            // filters the hits.
            int xCellStart = (int)((e.Position.X - radius) * CellSizeInv);
            int xCellEnd = (int)((e.Position.X + radius) * CellSizeInv);

            int yCellStart = (int)((e.Position.Y - radius) * CellSizeInv);
            int yCellEnd = (int)((e.Position.Y + radius) * CellSizeInv);

            for (int x = xCellStart; x <= xCellEnd; x++)
            {
                for (int y = yCellStart; y <= yCellEnd; y++)
                {
                    long key = PairID.GetHash(x, y);

                    List<Entity> list;
                    if (hash.TryGetValue(key, out list))
                    {
                        //found
                        foreach (Entity en in list)
                        {
                            // The queried entity is left out of its own results.
                            if (en == e)
                                continue;
                            if (Vector2.DistanceSquared(en.Position, e.Position) <= radiusPow)
                            {
                                //found an entity nearby
                                entitiesList.Add(en);
                            }
                        }
                    }
                }
            }
            if (sort)
            {
                sortSourcePosition = e.Position;
                entitiesList.Sort(this);
            }
            return entitiesList;
        }

        public List<Entity> GetNearEntities(Vector2 v, float radius)
        {
            return GetNearEntities(v, radius, false);
        }

        public List<Entity> GetNearEntities(Vector2 v, float radius, bool sort)
        {
            entitiesList.Clear();

            float radiusPow = radius * radius;

            int xCellStart = (int)((v.X - radius) * CellSizeInv);
            int xCellEnd = (int)((v.X + radius) * CellSizeInv);

            int yCellStart = (int)((v.Y - radius) * CellSizeInv);
            int yCellEnd = (int)((v.Y + radius) * CellSizeInv);

            for (int x = xCellStart; x <= xCellEnd; x++)
            {
                for (int y = yCellStart; y <= yCellEnd; y++)
                {
                    long key = PairID.GetHash(x, y);

                    List<Entity> list;
                    if (hash.TryGetValue(key, out list))
                    {
                        //found
                        foreach (Entity en in list)
                        {
                            // The point query has no self-exclusion, so an entity at the point is
                            // included.
                            if (Vector2.DistanceSquared(en.Position, v) <= radiusPow)
                            {
                                //found an entity nearby
                                entitiesList.Add(en);
                            }
                        }
                    }
                }
            }

            if (sort)
            {
                sortSourcePosition = v;
                entitiesList.Sort(this);
            }

            return entitiesList;
        }

        /// <summary>
        /// Gets the closest entity to the specified one, and in the specified radius.
        /// </summary>
        /// <param name="e">entity to calculate the distance from</param>
        /// <param name="radius">radius to use when querying the hash -- note: it's not 'true' distance, but hash grid search</param>
        /// <returns>closes entity</returns>
        public Entity GetNearestEnemy(Entity e, float radius)
        {
            int xCellStart = (int)((e.Position.X - radius) * CellSizeInv);
            int xCellEnd = (int)((e.Position.X + radius) * CellSizeInv);

            int yCellStart = (int)((e.Position.Y - radius) * CellSizeInv);
            int yCellEnd = (int)((e.Position.Y + radius) * CellSizeInv);

            Entity closest = null;
            // The radius caps the search; a victim exactly on the edge can still be chosen, and
            // null means none within range.
            float minDistance = radius * radius;

            for (int x = xCellStart; x <= xCellEnd; x++)
            {
                for (int y = yCellStart; y <= yCellEnd; y++)
                {
                    long key = PairID.GetHash(x, y);

                    List<Entity> list;
                    if (hash.TryGetValue(key, out list))
                    {
                        //found
                        foreach (Entity en in list)
                        {
                            if (en == e)
                                continue;
                            float dist = Vector2.DistanceSquared(en.Position, e.Position);
                            // With equal distances the later one found wins, since the test uses
                            // <=.
                            if (dist <= minDistance)
                            {
                                minDistance = dist;
                                closest = en;
                            }
                        }
                    }
                }
            }

            return closest;
        }

        private void RunHash()
        {
        }

        /// <summary>
        /// Set before each sort; the comparer orders by squared distance from this point, nearest
        /// first.
        /// </summary>
        private Vector2 sortSourcePosition;
        int IComparer<Entity>.Compare(Entity x, Entity y)
        {
            float xDistance = Vector2.DistanceSquared(x.Position, sortSourcePosition);
            float yDistance = Vector2.DistanceSquared(y.Position, sortSourcePosition);
            return xDistance.CompareTo(yDistance);
        }
    }
}
