/*
 * Loads each numbered level file from the content folder, counting up from 0 until a number has no
 * file, and checks that each one yields a player and at least three entities.
 */
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BananaSplit.Tests
{
    public class ContentTests
    {
        [Fact]
        public void ScreensAndEveryLevelWithItsEntitiesLoad()
        {
            // The game's own Initialize and LoadContent load every screen's art and fonts.
            using (TestGame game = new TestGame())
            {
                // A gap in the numbering stops the loop, so any files after the gap go unchecked.
                for (int i = 0; File.Exists(Path.Combine(StorageContainer.TitleLocation, "Content/Levels/" + i + ".lvl")); i++)
                {
                    Level level = new Level(game.Services, Path.Combine(StorageContainer.TitleLocation, "Content/Levels/" + i + ".lvl"), i);
                    Assert.NotNull(TestGame.PlayerOf(level));
                    Assert.True(TestGame.Entities(level).Count >= 3);
                    level.Dispose();
                }
            }
        }
    }
}
