using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BananaSplit.Tests
{
    /// <summary>
    /// The rules that the mends of issue 9 restore.
    /// </summary>
    public class FaultTests
    {
        [Fact]
        public void HoldingBResetsALevelThatHoldsATrigger()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(10);
                Level level = TestGame.LevelOf(world);

                game.Xdo("keydown b");
                game.Step(60 * 4);
                game.Xdo("keyup b");
                game.Step(2);

                Assert.NotSame(level, TestGame.LevelOf(world));
            }
        }

        [Fact]
        public void HudFollowsThePlayerInALevelWithATrigger()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(10);
                Level level = TestGame.LevelOf(world);
                HUD hud = TestGame.Get<HUD>(world, "gameHUD");

                Assert.Equal(TestGame.PlayerOf(level).Position, TestGame.Get<Vector2>(hud, "playerPos"));
            }
        }

        [Fact]
        public void PauseResumesAndQuitLeavesANewGameAtFourLivesAndNoBananas()
        {
            using (TestGame game = new TestGame())
            {
                game.Play(15);
                game.Press("Return");
                Assert.True(game.pause);
                game.Press("a");
                Assert.False(game.pause);

                // Finishing level 15 with 2 lives and 9 bananas snapshots them for level 16.
                PlayerProfile.instance.noOfLives = 2;
                PlayerProfile.instance.noOfBananas = 9;
                PlayerProfile.instance.SetLevel(16);

                game.Press("Return");
                game.Press("Down");
                game.Press("a");
                game.Step();
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));

                World world = game.Play(0);
                TestGame.PlayerOf(TestGame.LevelOf(world)).Die();
                game.Step(60 * 4);
                Assert.Equal(3, PlayerProfile.instance.noOfLives);
                Assert.Equal(0, PlayerProfile.instance.noOfBananas);
            }
        }

        [Fact]
        public void CrumpetThatTouchedASugarCubeRollsAgain()
        {
            using (TestGame game = new TestGame())
            {
                Level level = new Level(game.Services, Path.Combine(StorageContainer.TitleLocation, "Content/Levels/3.lvl"), 3);
                EnemyCrumpet crumpet = (EnemyCrumpet)TestGame.Entities(level).Single(e => e is EnemyCrumpet);
                // A cube just touching the crumpet's left side, and the player on its right.
                level.AddEntity(740, 659, 1, -1, 0f);
                TestGame.PlayerOf(level).Position = new Vector2(1000, 659);

                TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
                level.Update(new GameTime(frame, frame));
                float touched = crumpet.Position.X;
                for (int i = 2; i < 30; i++)
                    level.Update(new GameTime(frame * i, frame));

                Assert.True(crumpet.Position.X > touched + 20);
            }
        }

        [Fact]
        public void SecondShowingOfTheCreditsFadesInAgain()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                Credits credits = game.Get<Credits>("credits");
                game.Press("c");
                Assert.Equal(EGameState.CREDITS, game.Get<EGameState>("gameState"));

                // A speeds the scroll; once the thank-you image is in, a fresh A leaves.
                game.Xdo("keydown a");
                game.Step(60 * 20);
                game.Xdo("keyup a");
                game.Step(60 * 3);
                Assert.Equal(255f, TestGame.Get<float>(credits, "endAlpha"));
                game.Press("a");
                game.Step();
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));

                game.Press("c");
                Assert.Equal(EGameState.CREDITS, game.Get<EGameState>("gameState"));
                Assert.Equal(0f, TestGame.Get<float>(credits, "endAlpha"));
            }
        }
    }
}
