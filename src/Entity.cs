using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

//Entity class for game objects that may collide with each other and/or the world.

namespace BananaSplit
{
    public abstract class Entity
    {
        #region Fields

        /// <summary>
        /// Gravity and fall speed are in pixels per second, scaled by elapsed seconds in Update.
        /// </summary>
        protected const float GravityAcceleration = 3500.0f;
        protected const float MaxFallSpeed = 600.0f;

        protected Level level;

        //Fields describing the current state of the entity

        //Some entities communicate via the EntityCollision method. While iterating through each entity 
        //bool noted if entity is still alive
        protected bool isAlive;

        //Some entities, when hit/over by the player, die instead of being destroyed instantly. Bool
        //for when entity is displaying a death animation
        protected bool dying;

        //Position of the entity
        protected Vector2 position;

        //Acceleration of this entity
        protected Vector2 velocity;

        //Describes iteself localy i.e bottom left  is X,Y 0,0
        protected Vector2 size = Vector2.Zero;

        //Actual size of entity.
        protected Rectangle localBounds;

        //Specifies entity type
        protected EntityType entityType = EntityType.NotDeclared;

        protected SpriteEffects flip = SpriteEffects.None;

        //Used in the world object array
        public float offset;

        //Death sound
        protected Cue deathSound = null;

        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        public bool IsAlive
        {
            get { return isAlive; }
            set { isAlive = value; }
        }

        public bool Dying
        {
            get { return dying; }
            set { dying = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public EntityType EntityType
        {
            get { return entityType; }
        }

        #endregion       

        /// <summary>
        /// Update method all entities must have. Called in the Worlds Update method through the
        /// world object array
        /// </summary>
        /// <param name="gameTime">current GameTime</param>
        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draw method all entities must have. Called in the Worlds Draw method through the
        /// world object array
        /// </summary>
        /// <param name="gameTime">current GameTime</param>
        /// <param name="spriteBatch">Current SpriteBatch for drawing</param>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Collision method all entities must have if they are an entity intereactable with other entities. Called in 
        /// world object array
        /// </summary>
        public virtual void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
        }

    }
}
