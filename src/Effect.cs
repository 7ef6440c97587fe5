/*
 * Base for particle effects. It holds a particle manager and an emission rate, both set up by
 * Initialise. Render draws whatever the manager holds, and Update is left to subclasses to spawn
 * particles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    public abstract class Effect
    {
        protected ParticleManager particleManager = new ParticleManager();
        protected float emissionRate;

        public virtual void Initialise(float emissionRate)
        {
            this.emissionRate = emissionRate;
            this.particleManager.Initialise(1500);
        }

        public virtual void Update(GameTime gameTime, Vector2 pos)
        {
        }

        public virtual void Render(GameTime gameTime, SpriteBatch spriteBatch)
        {
            particleManager.Draw(gameTime, spriteBatch);
        }

    } //end class
}
