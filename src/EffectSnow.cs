/*
 * Drives a falling-snow particle effect. The constructor fixes the texture, an eight-second
 * particle life and a downward speed. Initialise stores the spawn rate and sizes the inherited
 * particleManager for 600 particles. Each Update first advances live particles, then spawns new
 * flakes above the screen, then calls the base update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    public class EffectSnow : Effect
    {
        Texture2D particleTex;
        float particleLife;
        Vector2 velocity;
        Color colour = Color.White;

        Random r = new Random();

        public EffectSnow(Texture2D tex)
        {
            particleTex = tex;
            particleLife = 8;
            velocity = new Vector2(0,2);
        }

        public override void Initialise(float emissionRate)
        {
            this.emissionRate = emissionRate;
            particleManager.Initialise(600);
        }

        public override void Update(GameTime gameTime, Vector2 pos)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Update particles
            particleManager.Update(gameTime, pos);

            //Spawn new particles
            for (int i = 0; i < emissionRate * dt; ++i)
            {
                // The loop runs while i < emissionRate * dt, so any positive product spawns at
                // least one flake: Level's rate of 1 at 1/60 s gives 0 < 0.0167, one flake per
                // update. A random X drift in [-1, 1) is clamped to ±0.2.
                velocity.X = (float)r.NextDouble() * 2 - 1;

                if (velocity.X > 0.2f)
                {
                    velocity.X = 0.2f;
                }
                else if(velocity.X < -0.2f)
                {
                    velocity.X = -0.2f;
                }

                Vector2 spawnPos = new Vector2(r.Next(0,1280), -256);

                particleManager.Spawn(particleTex, particleLife, spawnPos, velocity, 0.75f, colour);
            }



            base.Update(gameTime, pos);
        }
    }
}
