/*
 * Keeps a pool of 50 bullets, built once for the level, and reuses them instead of creating one
 * per shot. Fire claims the first bullet that is not alive. Update, Draw and DoCollisions each
 * walk the whole pool but touch only live bullets, so a bullet drops out of all three as soon as
 * its IsAlive turns false.
 */
namespace BananaSplit
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class BulletManager
    {
        private Level levelRef;
        private List<Bullet> bulletList;

        public BulletManager(Level level)
        {
            levelRef = level;
            bulletList = new List<Bullet>();

            // Spawn blank Bullets
            for (int i = 0; i < 50; i++)
            {
                Bullet b = new Bullet(level, Vector2.Zero);
                bulletList.Add(b);
            }

        }

        /// <summary>
        /// Scans in list order and reuses the first dead bullet. When all 50 are alive it fires
        /// nothing and returns false, so the caller can tell the shot was dropped.
        /// </summary>
        public bool Fire (Vector2 position, float direction)
        {
            foreach (Bullet b in bulletList)
            {
                if (!b.IsAlive)
                {
                    b.Initialise(position, direction);
                    return true;
                }
            }
            return false;
        }

        public void Update(GameTime gameTime)
        {
            foreach (Bullet b in bulletList)
            {
                if (b.IsAlive)
                {
                    b.Update(gameTime);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Bullet b in bulletList)
            {
                if (b.IsAlive)
                {
                    b.Draw(gameTime, spriteBatch);
                }
            }
        }

        public void DoCollisions(Entity other, GameTime gameTime)
        {
            for (int i = 0; i < bulletList.Count; i++)
            {
                if (bulletList[i].IsAlive)
                {
                    bulletList[i].HandleEntityCollisions(other, gameTime);
                }
            }
        }
            
    }
}
