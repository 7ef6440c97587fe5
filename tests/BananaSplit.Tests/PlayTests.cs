/*
 * Plays whole levels through TestGame, whose Play loads a level index and steps 40 frames. Keys
 * sent by xdotool, or direct calls such as EndLevel, Die and SaveTiles, then move the game on.
 * Results are read from private fields by reflection and from the shared PlayerProfile instance.
 * One test turns simulated trial mode off and restores it in a finally block, because the tests
 * share static state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BananaSplit.Tests
{
    public class PlayTests
    {
        private static string LevelPath(int index)
        {
            return Path.Combine(StorageContainer.TitleLocation, "Content/Levels/" + index + ".lvl");
        }

        [Fact]
        public void WalkingRightCollectsTheBananasAndTheExitLoadsTheNextLevel()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(0);
                Assert.Equal(5, TestGame.Entities(TestGame.LevelOf(world)).Count(e => e is ObjectBananaPickup));

                game.Xdo("keydown Right");
                // Right stays held for at most 600 frames, ten seconds of game time, and the loop
                // stops on the first frame that the world's level index leaves 0.
                for (int i = 0; i < 600 && TestGame.Get<int>(world, "levelIndex") == 0; i++)
                    game.Step();
                game.Xdo("keyup Right");

                // The five pickups counted at the start match the profile's banana count after the
                // walk.
                Assert.Equal(1, TestGame.Get<int>(world, "levelIndex"));
                Assert.Equal(1, PlayerProfile.instance.currentLevel);
                Assert.Equal(5, PlayerProfile.instance.noOfBananas);
            }
        }

        [Fact]
        public void FinishingTheLastLevelRollsTheCredits()
        {
            // A trial player never gets past level 16, so this game is a bought one.
            Guide.SimulateTrialMode = false;
            try
            {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(54);
                Level level = TestGame.LevelOf(world);
                // The trigger's text is read from its private field to confirm that this is the
                // final rescue level.
                ObjectTrigger trigger = (ObjectTrigger)TestGame.Entities(level).Single(e => e is ObjectTrigger);
                Assert.Equal("Everyone is safe! Press A to finish.", TestGame.Get<string>(trigger, "triggerText"));

                // The rescue ends as the exit does; no level 55 means the game is complete.
                level.EndLevel();
                // Thirty frames cover the end of the level before the state is checked, and the
                // world is cleared as the credits start.
                game.Step(30);
                Assert.Equal(EGameState.CREDITS, game.Get<EGameState>("gameState"));
                Assert.Null(game.Get<World>("world"));
            }
            }
            finally
            {
                // Restoring the flag matters because later tests in the run expect trial mode to
                // be on.
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void EveryFifthLevelSavesAndSelectLevelReachesIt()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                World world = game.Play(4);
                TestGame.LevelOf(world).EndLevel();
                game.Step(30);
                // Ending index 4 records 5 as the last save point.
                Assert.Equal(5, PlayerProfile.instance.lastSavePoint);

                // The save file is looked for inside the container that the profile's storage
                // device opens under the save-data name.
                string save = Path.Combine(PlayerProfile.instance.storageDevice.OpenContainer("Banana Split Save Data").Path, "profile.bss");
                Assert.True(File.Exists(save));

                // Back at the menu, Select Level runs from 1 to the saved menu level 6.
                game.Press("Return");
                game.Press("Down");
                game.Press("a");
                Menu menu = game.Get<Menu>("menu");
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));
                Assert.Equal(6, menu.levelSelection);
                game.Press("Down");
                game.Press("Right");
                // Right from the top entry, 6, wraps the selection round to 1.
                Assert.Equal(1, menu.levelSelection);
            }
        }

        [Fact]
        public void LosingTheLastLifeShowsGameOverThenTheMenu()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(0);
                // With no lives left, the death that follows is the last one.
                PlayerProfile.instance.noOfLives = 0;
                TestGame.PlayerOf(TestGame.LevelOf(world)).Die();
                // Four seconds of frames pass for the death before the game-over state is checked,
                // then three more pass before A is pressed.
                game.Step(60 * 4);
                Assert.Equal(EGameState.GAMEOVER, game.Get<EGameState>("gameState"));

                game.Step(60 * 3);
                game.Press("a");
                game.Step();
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));
                // Returning to the menu puts the profile's lives back to 4.
                Assert.Equal(4, PlayerProfile.instance.noOfLives);
            }
        }

        [Fact]
        public void SavedTilesAndEntitiesLoadBackTheSame()
        {
            using (TestGame game = new TestGame())
            {
                Level level = new Level(game.Services, LevelPath(14), 14);
                // The tiles are written to a new temp file and read back as a second Level with
                // the same index.
                string copyPath = Path.GetTempFileName();
                level.SaveTiles(copyPath);
                Level copy = new Level(game.Services, copyPath, 14);

                // Every cell's collision value is compared across the whole grid.
                for (int y = 0; y < level.LevelHeight; y++)
                    for (int x = 0; x < level.LevelWidth; x++)
                        Assert.Equal(level.GetCollision(x, y), copy.GetCollision(x, y));
                Assert.Equal(Describe(level), Describe(copy));
            }
        }

        private static List<string> Describe(Level level)
        {
            // Each entity becomes its type name and position, and the list is sorted, so the two
            // levels compare equal whatever order their entities are in.
            return TestGame.Entities(level).Select(e => e.GetType().Name + " " + e.Position).OrderBy(s => s).ToList();
        }
    }
}
