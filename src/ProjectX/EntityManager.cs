/*
 * Keeps the level's entities in one list and drives them each frame. AddEntity links an entity to
 * this manager, counts it by type, remembers it if it is the player, and loads its content. Update
 * runs every entity's Update, then tests collisions between nearby collidable entities, then
 * removes those flagged DeleteMe, so removal never happens in the middle of the update loop.
 * Per-type counts in entitycount go up on add and down on destroy, and CountEntityByType reads
 * them without walking the list. Draw renders every other visible entity first and the player
 * last.
 */
#region

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace ProjectX
{
    internal class EntityManager
    {
        private List<BaseEntity> entityList;
        private Gameplay level;
        /// <summary>
        /// Set by AddEntity whenever an entity of type Player is added, so a later Player replaces
        /// an earlier one.
        /// </summary>
        private BaseEntity player;
        /// <summary>
        /// A depth shared by all entities. Hover and Zombie pass it to their own draw calls.
        /// </summary>
        private float layerdepth;

        public List<BaseEntity> EntityList
        {
            get { return entityList; }
        }

        public Gameplay Level
        {
            get { return level; }
        }

        public BaseEntity Player
        {
            get { return player; }
        }

        public float LayerDepth
        {
            get { return layerdepth; }
            set { layerdepth = value; }
        }

        public EntityManager(Gameplay level)
        {
            entityList = new List<BaseEntity>();
            this.level = level;
            entitycount = new Dictionary<EntityType, int>();
        }

        /// <summary>
        /// Null is ignored. An entity that already has a manager keeps it. LoadContent runs only
        /// after the entity is listed and counted.
        /// </summary>
        public void AddEntity(BaseEntity entity)
        {
            if (entity != null)
            {
                if (entity.EntityManager == null)
                    entity.EntityManager = this;

                entityList.Add(entity);

                // The first entity of a type creates its counter at 0. For example, the first
                // Enemy takes entitycount[Enemy] from 0 to 1.
                if (!entitycount.ContainsKey(entity.Type))
                {
                    entitycount.Add(entity.Type, 0);
                }
                entitycount[entity.Type]++;

                switch (entity.Type)
                {
                    case EntityType.Player:
                        player = entity;
                        break;
                }
                entity.LoadContent();
            }
        }

        private void CheckForGarbageEntities()
        {
            // Walks backward so that removing entry i does not shift the entries still to be
            // checked. A forward walk would skip the entry after each removal.
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                if (entityList[i].DeleteMe)
                {
                    DestroyEntity(entityList[i]);
                }
            }
        }

        /// <summary>
        /// Lowers the type count, unloads content, then removes the entity. It does not check that
        /// the entity is in the list.
        /// </summary>
        public void DestroyEntity(BaseEntity thisEntity)
        {
            entitycount[thisEntity.Type]--;
            thisEntity.UnloadContent();
            entityList.Remove(thisEntity);
        }

        /// <summary>
        /// Lazy: it yields visible entities of the given type within 200 units of the source. The
        /// list is read while the caller enumerates.
        /// </summary>
        public IEnumerable<BaseEntity> GetNearEntityByType(EntityType type, BaseEntity source)
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].Type == type && entityList[i].IsVisable && Vector2.Distance(source.Position, entityList[i].Position) < 200)
                {
                    yield return entityList[i];    
                }
            }
        }

        public IEnumerable<BaseEntity> GetEntityByType(EntityType type)
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].Type == type && entityList[i].IsVisable)
                {
                    yield return entityList[i];
                }
            }
        }

        /// <summary>
        /// Counts include invisible entities, unlike GetEntityByType. A type that was never added
        /// returns 0.
        /// </summary>
        public int CountEntityByType(EntityType type)
        {
            if(entitycount.ContainsKey(type))
                return entitycount[type];

            return 0;
        }

        /// <summary>
        /// Entities move first, and collisions are tested on their new positions. Only after that
        /// are DeleteMe entities destroyed, so an entity flagged this frame still takes part in
        /// collisions.
        /// </summary>
        public void Update(GameTime gametime, Gamepad gamepad)
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                entityList[i].Update(gametime, gamepad);
            }

            CheckCollision();
            CheckForGarbageEntities();
        }

        /// <summary>
        /// Input goes only to the player, and only if it implements IControllable.
        /// </summary>
        public void UpdateHandle(Gamepad gamepad)
        {
            if (player != null)
            {
                IControllable controllable = player as IControllable;
                if (controllable != null)
                {
                    controllable.HandleInput(gamepad);
                }
            }
        }

        /// <summary>
        /// For each collidable entity, every visible entity within 200 units is tested, including
        /// the entity itself at distance 0. Only the entity of the outer loop is told via Collided;
        /// the other is told only on its own turn. The other entity's Shape picks the test: its
        /// rectangle or its circle against this entity's rectangle.
        /// </summary>
        public void CheckCollision()
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                ICollidable entity = entityList[i] as ICollidable;
                BaseEntity baseEntity = entityList[i];

                ICollidable otherEntity;

                if (entity != null)
                {
                    foreach (BaseEntity other in GetNearEntities(entityList[i]))
                    {
                        otherEntity = other as ICollidable;

                        if (otherEntity != null)
                        {
                            switch (otherEntity.Shape)
                            {
                                case EntityShape.Square:
                                    // continue moves on to the next nearby entity in the foreach,
                                    // so a dead entity tests nothing.
                                    if (!baseEntity.IsAlive)
                                        continue;

                                    if (otherEntity.BoundingRectangle.Intersects(entity.BoundingRectangle))
                                        entity.Collided(otherEntity);
                                    break;

                                case EntityShape.Round:
                                    if (baseEntity.IsAlive)
                                        if (otherEntity.BoundingCircle.Intersects(entity.BoundingRectangle))
                                            entity.Collided(otherEntity);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as GetNearEntityByType but without the type filter. The source is yielded too.
        /// </summary>
        public IEnumerable<BaseEntity> GetNearEntities(BaseEntity source)
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].IsVisable && Vector2.Distance(source.Position, entityList[i].Position) < 200)
                {
                    yield return entityList[i];
                }
            }
        }

        /// <summary>
        /// Entities flagged DeleteMe are hidden before CheckForGarbageEntities removes them. The
        /// player is drawn outside the loop, after all others, whether or not it is visible.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].Type != EntityType.Player && entityList[i].IsVisable && !entityList[i].DeleteMe)
                {
                    entityList[i].Draw(gameTime, spriteBatch);                                   
                }
            }

            player.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Live count per type, kept by AddEntity and DestroyEntity.
        /// </summary>
        private Dictionary<EntityType, int> entitycount;
    }
}
