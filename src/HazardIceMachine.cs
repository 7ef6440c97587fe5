/*
 * A hazard that cycles between idle and firing. It counts 5 s of idle time, then switches to its
 * looping firing animation and turns on its ice particle effect for just over 2 s, then returns to
 * idle. The effect is placed 136 pixels above the hazard's position and drawn over the sprite.
 * While the hazard is firing, a player who overlaps its rectangle deeply enough is killed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    class HazardIceMachine : Hazard
    {
        EffectIceMachineFire fireEffect;

        public HazardIceMachine(Level level, Vector2 position)
        {
            this.level = level;
            hazardType = HazardType.IceMachine;
            // The size must be set before Initialise, which uses it as the frame size of both
            // animations.
            size.X = 96;
            size.Y = 210;
            Initialise();
            Reset(position);
        }

        Animation firingAnimation;
        float time, fireTime;
        /// <summary>
        /// Field initializers run before the constructor body, so waitTime is already 5 when
        /// Initialise and Reset are called.
        /// </summary>
        float waitTime = 5;
        bool firing;

        #region Update/Draw

        //Initialise hazard
        public override void Initialise()
        {
            idleAnimation = new Animation(level.Content.Load<Texture2D>(@"Sprites/IceMachine/IceMachineGreen"), (int)size.X, (int)size.Y, 0.1f, false);
            firingAnimation = new Animation(level.Content.Load<Texture2D>(@"Sprites/IceMachine/IceMachineRed"), (int)size.X, (int)size.Y, 0.1f, true);
            fireEffect = new EffectIceMachineFire(level.Content.Load<Texture2D>(@"Sprites/Particles/Ice"));
            fireEffect.Initialise(1);
            base.Initialise();
        }

        //Update animation position
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Only one clock runs at a time: time counts while idle, and fireTime counts while
            // firing.
            if (!firing)
            {
                time += elapsed;
            }
            else
            {
                fireTime += elapsed;
            }

            if (time > waitTime)
            {
                fireEffect.ToggleFire(true);
                firing = true;
                fireTime = 0;
                time = 0;
                animManager.PlayAnimation(firingAnimation);
            }
            // fireTime is not cleared when firing stops, so this block repeats on every idle
            // frame; PlayAnimation's same-animation check keeps the idle animation from
            // restarting.
            if (fireTime > 2f)
            {
                fireEffect.ToggleFire(false);
                firing = false;
                animManager.PlayAnimation(idleAnimation);
            }

            fireEffect.Update(gameTime, position + new Vector2(0, -136));
            base.Update(gameTime);
        }

        //Render animation at position
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            fireEffect.Render(gameTime, spriteBatch);
        }
        #endregion

        #region Collisions

        //Handle collisions with player
        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle myRectangle = BoundingRectangle;

            switch (other.EntityType)
            {
                case EntityType.Player:
                    Player player = (Player)other;
                    Vector2 depth = RectangleExtensions.GetIntersectionDepth(myRectangle, player.BoundingRectangle);

                    if (depth != Vector2.Zero)
                    {
                        float absDepthX = Math.Abs(depth.X);
                        float absDepthY = Math.Abs(depth.Y);

                        // A kill needs an overlap of more than 10 pixels across and at least 87
                        // vertically, and only counts while the hazard is firing.
                        if (absDepthX > 10 && absDepthY >= 87 && firing)
                            player.Die();
                    }
                    this.previousBottom = myRectangle.Bottom;
                    break;
            }
        }
        #endregion
    }
}
