/*
 * Base for enemies that walk on the level's tiles. Each Update applies gravity while airborne,
 * moves by velocity and snaps to whole pixels. It then pushes the bounding box out of solid tiles
 * and zeroes any velocity component whose axis did not move. Subclasses must assign animManager
 * and the animations, since Reset, Draw, Die and the bounding box all read them. Dying takes two
 * steps: Die starts the death animation and sets Dying, then UpdateDying counts up to one second
 * before clearing IsAlive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    abstract class Enemy : Entity
    {
        #region Fields

        protected const float MoveSpeed = 128.0f;

        protected const float MaxWaitTime = 2.0f;
        protected const float TimeToShowDying = 1.0f;

        protected Animation idleAnimation;
        protected Animation moveAnimation;
        protected Animation dieAnimation;

        protected AnimationManager animManager;

        protected float waitTime;

        /// <summary>
        /// -1 draws the sprite unflipped; any other value mirrors it horizontally.
        /// </summary>
        protected int faceDirection = -1;

        protected EnemyType enemyType;

        /// <summary>
        /// Seconds spent dying, compared with TimeToShowDying.
        /// </summary>
        protected float deathTime = 0.0f;

        protected bool collision = false;
        /// <summary>
        /// Bottom edge after the previous collision pass. A vertical overlap only counts as ground
        /// if the enemy was at or above the tile's top then.
        /// </summary>
        protected float previousBottom;
        private bool isOnGround;

        #endregion

        #region Properties
        
        public Rectangle BoundingRectangle
        {
            get
            {
                // Subtracts the animation's draw origin from Position, then adds localBounds' X
                // and Y as an offset; the size comes from localBounds.
                int left = (int)Math.Round(Position.X - animManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - animManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Enemy type property
        /// </summary>
        public EnemyType EnemyType
        { get { return enemyType; } }

        /// <summary>
        /// Direction property
        /// </summary>
        public int Direction
        {
            get { return faceDirection; }
        }

        /// <summary>
        /// Bool, determines if entity is colliding with the ground
        /// </summary>
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        #endregion

        /// <summary>
        /// Local bounds for entity
        /// </summary>
        public virtual void Initialise()
        {
            int width = (int)size.X;
            int left = (int)position.X;
            int height = (int)size.Y;
            int top = (int)position.Y;

            // The box takes its size from size and its X and Y from the current position, which
            // BoundingRectangle then adds to Position.
            localBounds = new Rectangle(left, top, width, height);

        }

        /// <summary>
        /// Initialiser method, must be called to setup correct starting values for the 
        /// enemy, with the enemys X and Y position value as a parameter.
        /// </summary>
        /// <param name="position"></param>
        public virtual void Reset(Vector2 position)
        {
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;

            animManager.PlayAnimation(this.idleAnimation);
        }

        /// <summary>
        /// Calls base Update method. Handles tile collisions, register gravity, update velocity
        /// and registers movement
        /// </summary>
        /// <param name="gameTime">CurrentGameTime</param>
        public override void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 previousPosition = Position;
            if (isOnGround == false)
            {
                // Gravity only acts in the air. At 1/60 s per frame, fall speed grows by about 58
                // a frame until clamped at MaxFallSpeed.
                velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsedTime, -MaxFallSpeed, MaxFallSpeed);
            }

            Position += velocity * elapsedTime;
            // Rounding to whole pixels keeps the integer bounding box in step with Position.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            this.HandleTileCollisions();


            // An axis whose rounded position did not change, whether blocked by a tile or moving
            // too slowly to cross a pixel, has its velocity reset to 0.
            if (Position.X == previousPosition.X)
            {
                velocity.X = 0;
            }
            if (Position.Y == previousPosition.Y)
            {
                velocity.Y = 0;
            }
        }

        /// <summary>
        /// Dying animation handle. Time if given to the UpdateDying method, then if time elapsed is greater than
        /// time allowed for death, entity is flagged for deletion
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void UpdateDying(GameTime gameTime)
        {
            this.deathTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (this.deathTime >= Enemy.TimeToShowDying)
            {
                this.IsAlive = false;
            }

        }

        /// <summary>
        /// Draws entity, basic draw method for enemies. Overloaded by flying enemies
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (this.faceDirection == -1)
            {
                this.flip = SpriteEffects.None;
            }                
            else
            {
                this.flip = SpriteEffects.FlipHorizontally;
            }

            animManager.Draw(gameTime, spriteBatch, Position, flip, 0.0f);
        }

        /// <summary>
        /// Tells entity that it is no longer alive, flags Dying to true
        /// </summary>
        public virtual void Die()
        {
            animManager.PlayAnimation(dieAnimation);
            Dying = true;

        }

        #region CollisionHandlers

        private void HandleTileCollisions()
        {
            Rectangle bounds = BoundingRectangle;
            // The range covers every tile the box touches. For example, Left 70 and Right 102 with
            // 32-pixel tiles give columns 2 to 3; the -1 stops an edge lying exactly on a tile
            // line from reaching the next tile.
            int leftTile = (int)Math.Floor((float)bounds.Left / this.Level.GetTileSize().X);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / this.Level.GetTileSize().X) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / this.Level.GetTileSize().Y);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / this.Level.GetTileSize().Y) - 1;

            isOnGround = false;

            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    bool hasCollision = this.Level.GetCollision(x, y);
                    
                    if (hasCollision == true)
                    {
                        Rectangle tileBounds = this.Level.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Overlap is resolved along the shallower axis: a smaller vertical
                            // depth moves the enemy up or down, otherwise it is pushed out
                            // sideways.
                            if (absDepthY < absDepthX)
                            {
                                if (this.previousBottom <= tileBounds.Top)
                                {
                                    this.isOnGround = true;
                                }


                                if (hasCollision == true || (this.IsOnGround == true))
                                {
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                    // Bounds are refreshed after each push, so the remaining tiles
                                    // are tested against the corrected position.
                                    bounds = BoundingRectangle;
                                }
                            }
                            else
                            {
                                Position = new Vector2(Position.X + depth.X, Position.Y);
                                bounds = BoundingRectangle;
                            }

                        }
                    }
                }
            }
            previousBottom = bounds.Bottom;
        }
        #endregion
    }
}
