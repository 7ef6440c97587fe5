/*
 * A pushable bullet-like projectile that moves horizontally at a fixed speed and spins while it
 * flies. The constructor loads its 16x16 sprite but leaves it dead; Initialise places it, sets its
 * direction and makes it live again. Each Update moves it, then checks the tiles it now covers. It
 * dies on any solid tile, on a deep enough vertical overlap with the player (which also kills the
 * player), or on any overlap with an object that is not a banana.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    class Bullet : Entity
    {
        /// <summary>
        /// Pixels per second; at 60 updates per second this is about 4.27 pixels per frame.
        /// </summary>
        private const float MoveSpeed = 256.0f;

        private float rotation;
        
        /// <summary>
        /// Rounds the float position to whole pixels but takes width and height from localBounds,
        /// which Initialise sets to 16x16. For example, Position (10.6, 3.4) gives a rectangle at
        /// (11, 3).
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X);
                int top = (int)Math.Round(Position.Y);

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        private float previousBottom;
        protected Animation idle;

        protected AnimationManager animManager;

        //facing direction: 1 = right -1 = left
        private float faceDirection = -1;

        /// <summary>
        /// Loads a non-looping idle sprite and starts with IsAlive false, so the bullet stays
        /// inactive until Initialise is called.
        /// </summary>
        public Bullet(Level level, Vector2 position)
        {
            this.level = level;
            entityType = EntityType.Bullet;
            size.X = 16;
            size.Y = 16;
            this.IsAlive = false;
            idle = new Animation(this.Level.Content.Load<Texture2D>("Sprites/Bullet/MuffinChip"), 16, 16, 0.1f, false);
        }

        /// <summary>
        /// Reactivates the bullet at a new spot. Direction is used as a sign: 1 flies right and
        /// spins one way, and any other value flies left and spins the other way.
        /// </summary>
        public void Initialise(Vector2 position, float direction)
        {
            int width = 16;
            int left = (int)position.X;
            int height = 16;
            int top = (int)position.Y;
            // Only Width and Height of localBounds are read by BoundingRectangle; the position
            // itself comes from Position.
            localBounds = new Rectangle(left, top, width, height);

            Position = position;

            faceDirection = direction;

            this.IsAlive = true;
            Dying = false;

            animManager.PlayAnimation(idle);
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Velocity here is a displacement for this frame, not a speed. With direction -1 and
            // 0.02 s elapsed it is -5.12 pixels, added straight to Position.
            velocity.X = faceDirection * MoveSpeed * elapsed;

            Position += Velocity;
            
            // Tiles are checked after moving, so the bullet dies on the frame it enters a solid
            // tile.
            HandleTileCollisions();
            
            // The rotation changes by 5 per update and wraps within 0 to 360, so the spin rate
            // depends on the frame rate, not on elapsed time.
            if (faceDirection == 1)
            {
                rotation += 5;
                if (rotation >= 360) { rotation = 0; }
            }
            else
            {
                rotation -= 5;
                if (rotation <= 0) { rotation = 360; }
            }
        }
        /// <summary>
        /// Only flags are set here, so calling it several times in one frame (for example from
        /// several tiles) has the same effect as calling it once.
        /// </summary>
        public void Die()
        {
            Dying = true;
            IsAlive = false;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            animManager.Draw(gameTime, spriteBatch, position, SpriteEffects.None, rotation);
        }
              
        private void HandleTileCollisions()
        {

            Rectangle bounds = this.BoundingRectangle;

            // Converts the pixel bounds into the range of tile columns and rows it covers. With
            // 32-pixel tiles and bounds from x=40 to x=56, leftTile = floor(1.25) = 1 and
            // rightTile = ceil(1.75) - 1 = 1, so one column is checked.
            int leftTile = (int)Math.Floor((float)bounds.Left / this.Level.GetTileSize().X);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / this.Level.GetTileSize().X)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / this.Level.GetTileSize().Y);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / this.Level.GetTileSize().Y)) - 1;


            // For each potentially colliding tile
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {

                    bool collision = this.Level.GetCollision(x, y);
                    if (collision)
                    {

                        Rectangle tileBounds = this.Level.GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

                        // Any nonzero overlap with a solid tile is fatal; the bullet is never
                        // pushed back out.
                        if (depth != Vector2.Zero)
                        {
                            Die();
                        }
                    }
                }
            }
            previousBottom = bounds.Bottom;
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = this.BoundingRectangle;
            switch (other.EntityType)
            {
                case EntityType.Player:
                    Player player = (Player)other;

                    Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                    if (depth != Vector2.Zero)
                    {
                        float absoluteDepthX = Math.Abs(depth.X);
                        float absoluteDepthY = Math.Abs(depth.Y);

                        // Only the vertical depth decides a hit. It must exceed 22 before the
                        // player is killed and the bullet is removed.
                        if (absoluteDepthY > 22)
                        {
                            // Skips the player's Die call if the player is already dying, but the
                            // bullet is removed either way.
                            if(!player.Dying)
                            {
                                player.Die();
                            }
                            
                            Die();
                        }
                    }
                    previousBottom = bounds.Bottom;
                    break;
                case EntityType.Object:
                    Object obj = (Object)other;

                    Vector2 objDepth = RectangleExtensions.GetIntersectionDepth(bounds, obj.BoundingRectangle);

                    // Bananas let the bullet pass through; any other object stops it on the
                    // smallest overlap.
                    if (obj.GetObjectType() != ObjectType.Banana)
                    {
                        if (objDepth != Vector2.Zero)
                        {
                            Die();
                        }
                    }
                    previousBottom = bounds.Bottom;
                    break;
            }
        }
    }
}
