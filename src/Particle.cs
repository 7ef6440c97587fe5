/*
 * Represents one reusable particle. The constructor leaves it dead. Initialise revives it with
 * texture, position, velocity, lifetime, spin and colour. Update moves it, spins it and fades its
 * alpha to zero over its lifetime. Draw renders it centred and rotated while alive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    class Particle
    {
        Texture2D texture;
        Vector2 position;
        Vector2 velocity;
        Color colour;
        public bool isAlive;
        float lifeTime;
        float timeAlive;
        float alpha;
        float rotation;
        float rotVal;

        public Particle()
        {
            position = Vector2.Zero;
            velocity = Vector2.Zero;
            colour = Color.White;
            isAlive = false;
            lifeTime = 0;
            timeAlive = 0;
            alpha = 255;
        }

        public void Initialise(Texture2D tex, Vector2 initialPos, Vector2 newVelocity, float life, float rot, Color newColour)
        {
            texture = tex;
            position = initialPos;
            velocity = newVelocity;
            colour = newColour;

            isAlive = true;
            lifeTime = life;
            alpha = 255;
            timeAlive = 0;
            rotVal = rot;
        }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Velocity is added once per update and not scaled by dt, so a velocity of (0, 2)
            // moves two pixels every frame whatever the frame time.
            position += velocity;

            timeAlive += dt;

            //Rotation
            rotation += rotVal;

            if (rotation > 360)
                rotation = 0;

            //Fading
            alpha -= 255 / lifeTime * dt;

            // Alpha falls by 255/lifeTime per second, for example 31.875 for an 8 s life. The
            // clamp keeps it at or above 0, which Convert.ToByte needs.
            if (alpha < 0)
                alpha = 0;

            colour.A = Convert.ToByte(alpha);

            //Flagging for removal at end of life
            if (timeAlive >= lifeTime)
                isAlive = false;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Particles with zero velocity are skipped, as are dead ones.
            if (isAlive && velocity != Vector2.Zero)
            {
                spriteBatch.Draw(texture, position, null, colour, MathHelper.ToRadians(rotation), new Vector2(texture.Width / 2f, texture.Height / 2f), 1f, SpriteEffects.None, 0f);
            }
        }
    }
}
