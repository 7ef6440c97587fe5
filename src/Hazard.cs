using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    /// <summary>
    /// Fixed entity that does not move; subclasses have to set animManager and idleAnimation before
    /// calling Initialise.
    /// </summary>
    class Hazard : Entity
    {
        protected HazardType hazardType;
        protected Animation idleAnimation;
        protected AnimationManager animManager;
        protected float previousBottom;

        /// <summary>
        /// Gets a rectangle which bounds this player in world space.
        /// Used for collision detection
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // We substract the origin as all of our animations are calculated backwards
                int left = (int)Math.Round(Position.X - animManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - animManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public virtual void Initialise()
        {
            //set up our local bounds that we'll use for collisions
            int width = (int)size.X;
            int left = (int)position.X;
            int height = (int)size.Y;
            int top = (int)position.Y;
            // As in Object, the spawn position becomes the offset of the collision box.
            this.localBounds = new Rectangle(left, top, width, height);

            //entity type
            this.entityType = EntityType.Hazard;

            //assign the animation manager animation
            this.animManager.PlayAnimation(idleAnimation);
        }

        public HazardType GetHazardType()
        {
            return hazardType;
        }

        public virtual void Reset(Vector2 position)
        {
            this.Position = position;

            // Set up the base variables that we need
            this.Velocity = Vector2.Zero;

            // So our player is alive
            this.isAlive = true;
        }

        /// <summary>
        /// Empty, so hazards never move or fall unless a subclass overrides this.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            animManager.Draw(gameTime, spriteBatch, position, SpriteEffects.None, 0f);
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
        }

    } //end class

}
