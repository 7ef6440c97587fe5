using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    /// <summary>
    /// Bouncing milk enemy: walks, then waits 2 seconds and turns at walls, ledges and boxes; it
    /// kills the player only on a side hit.
    /// </summary>
    class EnemySourBouncyMilk : Enemy
    {
        /// <summary>
        /// Contains the death trail effect.
        /// </summary>
        private EffectKillMilk effect;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnemySourBouncyMilk"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="position">The position.</param>
        public EnemySourBouncyMilk( Level level, Vector2 position )
        {
            //Set the variables.
            this.level = level;
            enemyType = EnemyType.SourMilkBouncy;
            entityType = EntityType.Enemy;

            //Set the size.
            size.X = 64;
            size.Y = 64;

            //Initialise the variables.
            Initialise();
            Reset( position );
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public override void Initialise()
        {
            //Load the animations.
            idleAnimation = new Animation(
                level.Content.Load<Texture2D>( "Sprites/SourMilkBouncy/GreenMilkIdle" ),
                (int)size.X, (int)size.Y, 0.1f, true );
            moveAnimation = new Animation(
                level.Content.Load<Texture2D>( "Sprites/SourMilkBouncy/GreenMilkWalk" ),
                (int)size.X, (int)size.Y, 0.1f, true );
            dieAnimation = new Animation(
                level.Content.Load<Texture2D>( "Sprites/SourMilkBouncy/GreenMilkDeath" ),
                (int)size.X, (int)size.Y, 0.1f, false );
            //Load the effect.
            effect = new EffectKillMilk(level.Content.Load<Texture2D>("Sprites/Particles/Particle"));
            // The particle effect is created once per enemy and reused when it dies.
            effect.Initialise(50);
            base.Initialise();
        }

        /// <summary>
        /// Force the enemy to die.
        /// </summary>
        public override void Die()
        {
            //Play the death sound.
            deathSound = SoundManager.instance.PlaySound("MilkSquash");

            //Spawn the effect.
            effect.ToggleEffect(true);
            base.Die();
        }

        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update( GameTime gameTime )
        {
            float elapsed;
            int groundPosX, groundPosY;
            float frontFeet;

            //Calculate the elapsed time and the edge of the sprite.
            elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // frontFeet is the leading edge, half the bounds width ahead of centre in the facing
            // direction.
            frontFeet = position.X + (localBounds.Width / 2 * faceDirection);

            //Calculate the value of the ground tile at the position on the front of the sprite.
            groundPosX = (int)Math.Floor(frontFeet / level.GetTileSize().X) - faceDirection;
            groundPosY = (int)Math.Floor(position.Y / level.GetTileSize().Y);

            //Determine whether to flip the enemy sprite.
            switch( waitTime > 0 )
            {
                //If the enemy is waiting.
                case true:
                    // Clamped at 0 so the turn fires once, on the frame the wait runs out.
                    waitTime = Math.Max( 0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds );
                    if (waitTime <= 0.0f)
                    {
                        //Turn around.
                        faceDirection = -faceDirection;
                        // Clearing collision after turning stops a box hit from freezing the enemy
                        // again straight away.
                        collision = false;
                    }
                    break;
                //If the enemy is moving.
                case false:
                    // A solid tile one row up in front is a wall; the enemy stops and waits.
                    if (level.GetCollision(groundPosX + faceDirection, groundPosY - 1))
                    {
                        //Execute a wait.
                        animManager.PlayAnimation(idleAnimation);
                        waitTime = MaxWaitTime;
                    }
                    else if (!level.GetCollision(groundPosX + faceDirection, groundPosY))
                    {
                        //Execute a wait.
                        animManager.PlayAnimation(idleAnimation);
                        waitTime = MaxWaitTime;
                    }
                    else if (collision)
                    {
                        //Execute a wait.
                        animManager.PlayAnimation(idleAnimation);
                        waitTime = MaxWaitTime;
                    }
                    else
                    {
                        //Continue moving.
                        animManager.PlayAnimation(moveAnimation);
                        // Moves 128 pixels per second, scaled by frame time so speed does not
                        // depend on frame rate.
                        velocity.X = faceDirection * MoveSpeed * elapsed;
                        position += velocity;
                    }
                    break;
            }
            base.Update( gameTime );
        }

        /// <summary>
        /// Updates the entity when it's dying.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void UpdateDying( GameTime gameTime )
        {
            //Update the effect.
            effect.Update(gameTime, position + new Vector2(-8,-64));

            base.UpdateDying( gameTime );
        }

        /// <summary>
        /// Draws the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        /// <param name="spriteBatch">The sprite batch.</param>
        public override void Draw( GameTime gameTime, SpriteBatch spriteBatch )
        {
            //Render the effect.
            effect.Render(gameTime, spriteBatch);

            base.Draw( gameTime, spriteBatch );
        }

        /// <summary>
        /// Handles all collision between entity types.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="gameTime">The game time.</param>
        public override void HandleEntityCollisions( Entity other, GameTime gameTime )
        {
            //Retrieve the bounding rectangle.
            Rectangle bounds = BoundingRectangle;

            //If the other is a player.
            if (other.EntityType == EntityType.Player)
            {
                Player player = (Player)other;

                Vector2 depth = bounds.GetIntersectionDepth( player.BoundingRectangle );
                //If offset to the player sprite isn't 0.
                if (depth != Vector2.Zero)
                {
                    //Calculate the absolute depth.
                    float absDepthX = Math.Abs( depth.X );
                    float absDepthY = Math.Abs( depth.Y );

                    //If the player is landing on top of the milk. 
                    if (absDepthY > absDepthX && absDepthX > 20.0f)
                    {
                        player.Die();
                    }
                }
                previousBottom = bounds.Bottom;
            }
                //If the other is a box.
            else if (other.EntityType == EntityType.Object)
            {
                Object obj = (Object)other;

                //Get the intersection depth.
                Vector2 depth = bounds.GetIntersectionDepth( obj.BoundingRectangle );

                //If offset to the movable tile isn't 0.
                if (depth != Vector2.Zero)
                {
                    //Calculate the absoulte depth.
                    float absDepthX = Math.Abs( depth.X );
                    float absDepthY = Math.Abs( depth.Y );

                    //Left or right collision.
                    if ((absDepthY > absDepthX))
                    {
                        //Resolve the collision along the X axis.
                        collision = true;
                        Position = new Vector2( Position.X + depth.X, Position.Y );

                        //Force the other to stop and recalculate.
                        obj.stopMoving = true;
                        // The rectangle is re-read after moving so later checks use the corrected
                        // position.
                        bounds = BoundingRectangle;
                    }
                    else
                        collision = false;
                }
            }
        }
    }
}
