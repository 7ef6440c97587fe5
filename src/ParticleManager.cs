/*
 * A fixed pool of particles that an effect fills once with Initialise and then reuses. Spawn
 * revives one dead particle with the given texture, lifetime, velocity, rotation and colour.
 * Update and Draw advance and render only live particles, so a particle leaves the effect when its
 * isAlive goes false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace BananaSplit
{
    public class ParticleManager
    {
        Texture2D effectTexture;
        float particleLife;
        Vector2 velocity;
        List<Particle> particles = new List<Particle>();

        /// <summary>
        /// Constructors the effect.
        /// </summary>
        public ParticleManager()
        {
        }

        /// <summary>
        /// Initialises the particle manager.
        /// </summary>
        public void Initialise(int particleCount)
        {
            // Adds to the existing list rather than replacing it, so calling Initialise twice
            // doubles the pool.
            for (int i = 0; i < particleCount; i++)
            {
                Particle newParticle = new Particle();
                particles.Add(newParticle);
            }
        }

        public void Spawn(Texture2D tex, float particleLifetime, Vector2 pos, Vector2 vel, float rot, Color colour)
        {
            // These fields are overwritten on every Spawn and hold only the values of the latest
            // call.
            effectTexture = tex;
            particleLife = particleLifetime;
            velocity = vel;

            // The break stops after the first dead particle, so each call spawns at most one. When
            // every particle is alive, the request is dropped silently.
            foreach (var particle in particles)
            {
                if (!particle.isAlive)
                {
                    particle.Initialise(effectTexture, pos, velocity, particleLife, rot, colour);
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the state of the effect.
        /// </summary>
        public void Update(GameTime gameTime, Vector2 pos)
        {
            foreach (var particle in particles)
            {
                if (particle.isAlive)
                {
                    particle.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (var particle in particles)
            {
                if (particle.isAlive)
                {
                    particle.Draw(gameTime, spriteBatch);
                }
            }
        }
    }
}
