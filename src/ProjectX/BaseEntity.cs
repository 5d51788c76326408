/*
 * Base for game objects, holding position, facing, health, alive and visible flags, and the
 * managers the object belongs to. Subclasses override LoadContent, Update, Draw and OnKilled. The
 * base Update only refreshes visibility against the camera, and Delete only raises the flag read
 * through DeleteMe.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace ProjectX
{
    abstract class BaseEntity
    {
        EntityManager entityManager;
        AnimationManager animationManager;
        Gameplay level;
        Vector2 position;
        bool isAlive;
        bool deleteMe;
        bool isVisable;
        SpriteEffects flip;
        bool stealth;
        FaceDirection direction;
        int health;
        EntityType type;

        public EntityManager EntityManager
        {
            get { return entityManager; }
            // Setting the manager also caches its Level, so the value must be a non-null manager.
            set { 
                entityManager = value; 
                level = entityManager.Level; 
            }
        }
        public AnimationManager AnimationManager { 
            get { return animationManager; } set { animationManager = value; } }
        public Gameplay Level { get { return level; } }
        public virtual Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        public bool IsAlive
        {
            get { return isAlive; }
            set { isAlive = value; }
        }
        public bool DeleteMe { get { return deleteMe; } }
        public bool IsVisable
        {
            get { return isVisable; }
            set { isVisable = value; }
        }
        public SpriteEffects Flip
        {
            get { return flip; }
            set { flip = value; }
        }
        public bool Stealth
        {
            get { return stealth; }
            set { stealth = value; }
        }
        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        public int Health
        {
            get { return health; }
            set { health = value; }
        }
        public EntityType Type
        {
            get { return type; }
            set { type = value; }
        }

        public BaseEntity()
        {
            type = EntityType.BaseEntity;
            // Each entity gets its own AnimationManager, so animation names only need to be unique
            // within one entity.
            animationManager = new AnimationManager();
            isAlive = true;
            this.Flip = SpriteEffects.None;
            health = 3;
        }

        public virtual void LoadContent()
        { }
        public virtual void UnloadContent()
        { }

        public virtual void Update(GameTime gameTime, Gamepad gamepad)
        {

            // Without a manager there is no camera to test against, so the entity is treated as
            // visible.
            if (entityManager != null)
                VisabilityCheck();
            else
                isVisable = true;
        }
        /// <summary>
        /// The entity is visible while its position, measured from the camera, lies within the
        /// screen plus a 100-unit margin on every side. With ScreenSize.X 800 and camera X 0, an X
        /// of 950 exceeds 900 and hides the entity, while an X of -50 stays visible.
        /// </summary>
        public virtual void VisabilityCheck()
        {
            if (entityManager != null)
            {
                var cx = entityManager.Level.Camera.Position.X;
                var cy = entityManager.Level.Camera.Position.Y;
                isVisable = !(this.Position.X - cx > entityManager.Level.ScreenSize.X + 100) &&
                !(position.X - cx < -100 || position.Y - cy < -100 || position.Y - cy > entityManager.Level.ScreenSize.Y + 100);
            }
            else
                isVisable = true;
        }
        public virtual void OnKilled()
        { }
        /// <summary>
        /// Only sets the flag exposed by DeleteMe; nothing here removes the entity.
        /// </summary>
        public virtual void Delete()
        {
            this.deleteMe = true;
        }
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        { }
    }
}
