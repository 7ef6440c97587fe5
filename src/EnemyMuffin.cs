/*
 * A stationary muffin enemy that switches between an idle phase and a shooting phase on a timer.
 * waitTime counts up through both phases. After MaxWaitTime of idling it starts shooting, fires
 * one bullet through the level's bulletManager when the shoot animation reaches frame 4, and
 * returns to idle after one second. Touching the player can kill the player. Objects that overlap
 * it are held back and told to stop moving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BananaSplit
{
    class EnemyMuffin : Enemy
    {
        private Animation shootAnimation;

        private bool shooting = false;
        private bool hasFired = false;
        private BulletManager bulletManager;

        /// <summary>
        /// fireOffset delays only the first shot, so muffins with different offsets fire out of
        /// step. With an offset of 0.5, waitTime starts at -0.5 and the first shot comes 0.5 s
        /// after MaxWaitTime.
        /// </summary>
        public EnemyMuffin(Level level, Vector2 position, int direction, float fireOffset)
        {
            // level must be set before Initialise, because Initialise loads its textures through
            // level.Content.
            this.level = level;
            enemyType = EnemyType.Muffin;
            entityType = EntityType.Enemy;
            size.X = 64;
            size.Y = 64;
            offset = fireOffset;
            bulletManager = Level.bulletManager;
            faceDirection = direction;
            Initialise();
            this.Reset(position);
        }
        public override void Initialise()
        {
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Muffin/MuffinIdle"), (int)size.X, (int)size.Y, 0.1f, true);
            dieAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Muffin/MuffinDeath"), (int)size.X, (int)size.Y, 0.1f, false);
            shootAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/Muffin/MuffinShooting"), (int)size.X, (int)size.Y, 0.1f, false);
            waitTime = 0 - offset;
            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The same timer measures both phases; it is reset to zero at each switch, so neither
            // phase inherits time from the other.
            waitTime += elapsed;

            if (!shooting)
            {
                animManager.PlayAnimation(idleAnimation);
                if (waitTime >= MaxWaitTime)
                {
                    shooting = true;
                    waitTime = 0f;
                }
            }
            else
            {
                animManager.PlayAnimation(shootAnimation);
                // The frame index stays at 4 for several updates, since frames last 0.1 s.
                // hasFired limits each shooting phase to one bullet, and it is cleared only when
                // the phase ends.
                if (animManager.FrameIndex == 4 && !hasFired)
                {
                    if (faceDirection == 1)
                    {
                        // The bullet spawns 32 pixels ahead of the muffin on its facing side and
                        // 24 pixels above Position.
                        bulletManager.Fire(Position + new Vector2(32, -24), faceDirection);
                    }
                    else
                    {
                        bulletManager.Fire(Position + new Vector2(-32, -24), faceDirection);
                    }
                    hasFired = true;
                }
                // The shooting phase always lasts one second, whatever the length of the shoot
                // animation.
                if (waitTime >= 1f)
                {
                    shooting = false;
                    waitTime = 0f;
                    hasFired = false;
                }
            }

            

            base.Update(gameTime);
        }

        public override void Die()
        {
            deathSound = SoundManager.instance.PlaySound("MilkSquash");
            base.Die();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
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
                        //dies when hit
                        if (absoluteDepthY > absoluteDepthX)
                        {
                            if(absoluteDepthX > 10)
                            {
                                player.Die();
                            }
                        }
                    }
                    previousBottom = bounds.Bottom;
                    break;
                case EntityType.Object:
                    Object obj = (Object)other;
                    Vector2 objDepth = RectangleExtensions.GetIntersectionDepth(bounds, obj.BoundingRectangle);
                    if (objDepth != Vector2.Zero)
                    {
                        float absoluteDepthX = Math.Abs(objDepth.X);
                        float absoluteDepthY = Math.Abs(objDepth.Y);
                        // When vertical depth dominates, the muffin is moved out along X by the
                        // horizontal depth and the object is told to stop, so the two no longer
                        // overlap.
                        if (absoluteDepthY > absoluteDepthX)
                        {
                            collision = true;
                            this.Position = new Vector2(Position.X + objDepth.X, Position.Y);
                            obj.stopMoving = true;

                            bounds = BoundingRectangle;
                        }
                        else { collision = false; }
                    }
                    break;
            }
        }
    }
}
