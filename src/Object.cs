using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BananaSplit
{

    /// <summary>
    /// Base for level objects that fall under gravity and are pushed out of solid tiles; subclasses
    /// must create animManager and idle before calling Initialise.
    /// </summary>
    abstract class Object : Entity
    {
        protected AnimationManager animManager;
        protected Animation idle;
        protected ObjectType objectType;
        protected float previousBottom;
        /// <summary>
        /// Starts at -1 and nothing in this class changes it, so Direction reads -1 unless a
        /// subclass sets it.
        /// </summary>
        protected int faceDirection = -1; //-1 = left, 1 = right .. this is default unless something changes it
        protected bool isOnGround;
        public bool stopMoving;
        public bool isColliding;

        public ObjectType GetObjectType()
        {
            return objectType;
        }

        public int Direction
        {
            get { return faceDirection; }
        }

        /// <summary>
        /// Gets a rectangle which bounds this player in world space.
        /// Used for collision detection
        /// </summary>
        public Rectangle BoundingRectangle
        {
            // Position is the animation origin, so the box is the origin-relative top-left plus
            // the localBounds offset, rounded to whole pixels.
            get
            {
                // We substract the origin as all of our animations are calculated backwards
                int left = (int)Math.Round(Position.X - animManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - animManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        /// <summary>
        /// Initialises the player - sets up base variables and the animation manager etc
        /// </summary>
        public virtual void Initialise()
        {
            // This objects entity type is a player
            this.entityType = EntityType.Object;

            // localBounds takes the spawn position as its offset, so with a nonzero spawn position
            // the collision box is shifted away from the sprite by that amount.
            int width = (int)size.X;
            int left = (int)position.X;
            int height = (int)size.Y;
            int top = (int)position.Y;
            this.localBounds = new Rectangle(left, top, width, height);

            // animManager must already exist here or this throws; ObjectTrigger sets up idle
            // before calling this.
            animManager.PlayAnimation(idle);
        }


        /// <summary>
        /// Velocity goes back to zero so an object that is reset does not keep the speed it had
        /// before.
        /// </summary>
        public virtual void Reset(Vector2 position)
        {
            this.Position = position;

            // Set up the base variables that we need
            this.Velocity = Vector2.Zero;

            // So our player is alive
            this.isAlive = true;
        }

        /// <summary>
        /// Entity updating
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        /// 

        public override void Update(GameTime gameTime)
        {
            // Get our elapsed time
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Remember previous state            
            Vector2 previousPosition = this.Position;

            // Bananas get no gravity and keep whatever vertical velocity they already have.
            if (this.GetObjectType() != ObjectType.Banana)
            {
                // Base velocity is a combination of horizontal movement control and
                // acceleration downward due to gravity.
                this.velocity.Y = MathHelper.Clamp(this.velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);
            }

            // Apply velocity.
            Position += velocity * elapsed;
            // Rounding every frame keeps positions whole, so the equality checks below can see
            // that a collision pushed the object back; very slow speeds can round to no movement
            // at all.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            // If the player is now colliding with the level, separate them.
            HandleTileCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (Position.X == previousPosition.X)
            {
                // Zero only when the axis ended exactly where it started, whether a tile blocked
                // it or it was already at rest.
                this.velocity.X = 0;
            }

            if (Position.Y == previousPosition.Y)
            {
                // Also clears falling speed on landing, so gravity builds up again from zero.
                this.velocity.Y = 0;
            }

            // Cleared every frame, so whoever sets it must set it again each frame.
            stopMoving = false;
        }

        /// <summary>
        /// Draw the entity at position using the current frame).
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        /// <param name="spriteBatch">SpriteBatch</param>

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            this.animManager.Draw(gameTime, spriteBatch, this.position, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Detects and resolves all collisions between the player and its neighboring
        /// tiles. When a collision is detected, the player is pushed away along one
        /// axis to prevent overlapping. There is some special logic for the Y axis to
        /// handle platforms which behave differently depending on direction of movement.
        /// </summary>

        private void HandleTileCollisions()
        {
            // While isColliding is set, tile checks and the previousBottom update are both
            // skipped, so the object can pass through tiles.
            if (!this.isColliding)
            {
                // Get the player's bounding rectangle and find neighboring tiles.
                Rectangle bounds = BoundingRectangle;

                int leftTile = (int)Math.Floor((float)bounds.Left / this.Level.GetTileSize().X);
                // Ceiling minus one leaves out the tile the right edge only touches: with 64-pixel
                // tiles and Right = 128, rightTile is 1, not 2.
                int rightTile = (int)Math.Ceiling(((float)bounds.Right / this.Level.GetTileSize().X)) - 1;
                int topTile = (int)Math.Floor((float)bounds.Top / this.Level.GetTileSize().Y);
                int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / this.Level.GetTileSize().Y)) - 1;

                // Reset flag to search for ground collision.
                this.isOnGround = false;

                // For each potentially colliding tile...
                for (int y = topTile; y <= bottomTile; y++)
                {
                    for (int x = leftTile; x <= rightTile; x++)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        // Tile indices can be negative or past the map edge at the borders;
                        // Level.GetCollision has to accept them.
                        bool collision = this.Level.GetCollision(x, y);

                        if (collision)
                        {
                            Rectangle tileBounds = Level.GetBounds(x, y);

                            Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
                            // A zero depth means the rectangles only touch, so nothing is pushed.
                            if (depth != Vector2.Zero)
                            {
                                float absDepthX = Math.Abs(depth.X);
                                float absDepthY = Math.Abs(depth.Y);

                                // Resolve the collision along the shallow axis.
                                if (absDepthY < absDepthX)
                                {
                                    // If we crossed the top of a tile, we are on the ground.
                                    if (previousBottom <= tileBounds.Top)
                                    {
                                        // Grounded only when last frame's bottom was at or above
                                        // the tile top, which separates landing on a tile from
                                        // hitting it from the side or below.
                                        this.isOnGround = true;
                                    }

                                    // Ignore platforms, unless we are on the ground.
                                    if (collision || isOnGround)
                                    {
                                        // Resolve the collision along the Y axis.
                                        this.Position = new Vector2(Position.X, Position.Y + depth.Y);

                                        // Perform further collisions with the new bounds.
                                        bounds = BoundingRectangle;
                                    }
                                }
                                else
                                {
                                    // A horizontal push happens when the overlaps are equal or the
                                    // X overlap is smaller, so corner hits resolve sideways.
                                    Position = new Vector2(Position.X + depth.X, Position.Y);

                                    // Perform further collisions with the new bounds.
                                    bounds = BoundingRectangle;
                                }
                            }
                        }
                    }
                }
                //Save the new bounds bottom.
                previousBottom = bounds.Bottom;
            }
        }

        /// <summary>
        /// Handles collisions between this entity and other entities
        /// </summary>
        /// <param name="other">Entity we're colliding with</param>
        /// <param name="gameTime">GameTime</param>

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
        }

    }
}
