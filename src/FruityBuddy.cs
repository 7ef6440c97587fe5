/*
 * Defines a harmless fruit character that plays a looping celebration animation chosen by its
 * fruit type and falls under gravity until it lands on solid tiles. Update applies gravity, moves
 * and rounds the position to whole pixels, then HandleTileCollisions pushes the body out of any
 * solid tile and decides isOnGround. isOnGround and previousBottom carry over between frames. The
 * next Update uses isOnGround to decide on gravity, and the next tile pass uses previousBottom to
 * tell a landing from a side or ceiling hit. Other entities are ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace BananaSplit
{
    public class FruityBuddy : Entity
    {
        /// <summary>
        /// Each buddy owns its animation player; its Origin feeds BoundingRectangle.
        /// </summary>
        AnimationManager animManager = new AnimationManager();

        Animation idleAnimation;

        public FruitType fruitType;

        public Rectangle BoundingRectangle
        {
            get
            {
                // The box starts at the drawn sprite's top-left (position minus the animation
                // origin), is shifted by localBounds' offset and takes localBounds' size.
                int left = (int)Math.Round(Position.X - animManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - animManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Bottom edge of the box at the end of the last tile pass; a tile counts as ground only if
        /// this was at or above the tile's top.
        /// </summary>
        protected float previousBottom;

        private bool isOnGround;

        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        /// <summary>
        /// size is set to 64 by 64 here, but Initialise replaces it with the chosen fruit's frame
        /// size.
        /// </summary>
        public FruityBuddy(Level level, Vector2 position, FruitType type)
        {
            this.level = level;

            fruitType = type;

            entityType = EntityType.Buddy;

            size.X = 64; size.Y = 64;

            Initialise();
            Reset(position);
        }

        public void Initialise()
        {
            // Each fruit's frame width and height are passed to Animation and also stored in size,
            // so the box matches the sprite; any other value falls back to the apple sprite.
            switch(fruitType)
            {
                case FruitType.Apple:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/AppleCelebration"), 49, 68, 0.1f, true);
                    size.X = 49; size.Y = 68;
                    break;
                case FruitType.Cherry:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/PrincessCelebration"), 49, 80, 0.1f, true);
                    size.X = 49; size.Y = 80;
                    break;
                case FruitType.Grapefruit:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/GrapefruitCelebration"), 53, 69, 0.1f, true);
                    size.X = 53; size.Y = 69;
                    break;
                case FruitType.Kiwi:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/KiwiCelebration"), 50, 67, 0.1f, true);
                    size.X = 50; size.Y = 67;
                    break;
                case FruitType.Lemon:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/LemonCelebration"), 58, 70, 0.1f, true);
                    size.X = 58; size.Y = 70;
                    break;
                case FruitType.Orange:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/OrangeCelebration"), 51, 58, 0.1f, true);
                    size.X = 51; size.Y = 58;
                    break;
                case FruitType.Pear:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/PearCelebration"), 38, 66, 0.1f, true);
                    size.X = 38; size.Y = 66;
                    break;
                case FruitType.Pineapple:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/PineappleCelebration"), 46, 82, 0.1f, true);
                    size.X = 46; size.Y = 82;
                    break;
                case FruitType.Strawberry:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/StrawberryCelebration"), 47, 59, 0.1f, true);
                    size.X = 47; size.Y = 59;
                    break;
                case FruitType.Watermelon:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/WatermelonCelebration"), 56, 63, 0.1f, true);
                    size.X = 56; size.Y = 63;
                    break;
                default:
                    idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Fruit/AppleCelebration"), 49, 68, 0.1f, true);
                    size.X = 49; size.Y = 68;
                    break;
            }
            //Adjust the local bounds
            int width = (int)size.X;
            // localBounds takes its offset from position as it is when Initialise runs, and its
            // size from the switch above.
            int xPos = (int)position.X;
            int height = (int)size.Y;
            int yPos = (int)position.Y;

            localBounds = new Rectangle(xPos, yPos, width, height);

            animManager.PlayAnimation(idleAnimation);
        }

        public virtual void Reset(Vector2 position)
        {
            // Reset zeroes velocity, so a buddy starts at rest and gravity builds from zero.
            Position = position;

            Velocity = Vector2.Zero;
            isAlive = true;

            animManager.PlayAnimation(idleAnimation);
        }

        public override void Update(GameTime gameTime)
        {
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = Position;

            //Apply Gravity
            if (!isOnGround)
            {
                // Gravity only acts while airborne, as decided by the previous frame's tile pass.
                // Vertical speed is kept within MaxFallSpeed either way.
                velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * deltaTime, -MaxFallSpeed, MaxFallSpeed);
            }

            // Velocity is in pixels per second and is scaled by deltaTime here.
            Position += velocity * deltaTime;
            // Rounding to whole pixels keeps Position consistent with the box, which is also
            // rounded.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            // The tile pass must follow the move so its push-outs correct this frame's position.
            HandleTileCollisions();

            //If not moving then stay still
            if (Position.X == previousPosition.X)
            {
                // Each axis whose rounded position ended where it started has its speed zeroed,
                // whether a tile push cancelled the move or the move rounded away. This keeps fall
                // speed from building up while resting on ground.
                velocity.X = 0;
            }
            if (Position.Y == previousPosition.Y)
            {
                velocity.Y = 0;
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Drawn at position without flipping.
            animManager.Draw(gameTime, spriteBatch, position, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Buddies do not react to other entities.
        /// </summary>
        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {

        }

        //Handles tile collisions with a rectangle
        private void HandleTileCollisions()
        {
            // The box is taken once here and refreshed after each push, so every later tile in the
            // loops is tested against the corrected position.
            Rectangle bounds = BoundingRectangle;

            //Check which tiles the bounding box overlaps
            int leftTile = (int)Math.Floor((float)bounds.Left / Level.GetTileSize().X);
            // Right and Bottom are one past the last pixel, hence Ceiling minus 1. E.g. with
            // 64-pixel tiles, Left 70 and Right 128 give leftTile 1 and rightTile ceil(2) - 1 = 1,
            // so column 2 is not checked.
            int rightTile = (int)Math.Ceiling((float)bounds.Right / Level.GetTileSize().X) - 1;
            int topTile = (int)Math.Floor(((float)bounds.Top / Level.GetTileSize().Y));
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Level.GetTileSize().Y) - 1;

            //Reset flags
            isOnGround = false;

            //Go through each tile and check whether it is collidable = check from top-bottom and left-right
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    //If the tile is collideable
                    bool collision = Level.GetCollision(x, y);

                    //Check if the bounding rectangles intersecting
                    if (collision == true)
                    {
                        //Get tile/platform bounds, and depth.
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        // The sign of each depth component gives the push direction, since it is
                        // added straight to Position below.
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);

                        //If any depth on x or y axis, you have depth
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            //Resolve based on the smallest depth
                            if (absDepthY < absDepthX)
                            {
                                // Resolve the collision along the Y axis.
                                //  set isOnGround if approaching from top of platform
                                if (previousBottom <= tileBounds.Top)
                                {
                                    // isOnGround was cleared before the loops, so it ends true
                                    // only if some tile is landed on from above in this pass.
                                    isOnGround = true;
                                }

                                // Perform further collisions with the new bounds.
                                if (collision || isOnGround)
                                {
                                    // Moves the body out vertically by the overlap.
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                    bounds = BoundingRectangle;
                                }
                            }
                            else // Resolve the collision along the X axis.
                            {
                                // Horizontal overlaps only push sideways and never set isOnGround.
                                Position = new Vector2(Position.X + depth.X, Position.Y);
                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Saved for the landing test in the next frame's pass.
            previousBottom = bounds.Bottom;
        }
    }
}
