/*
 * Each test plays out one rule of the game through TestGame: pressed keys, stepped frames, and
 * hand-built GameTimes fed to a Level. State is read through TestGame's getters. Some tests load a
 * level file directly and add an entity by index, then call Update with one 60th of a second per
 * frame. Others run the whole game and press keys. With no pad connected, the keyboard stands in
 * for pad one.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BananaSplit.Tests
{
    /// <summary>
    /// The rules that the mends of issues 9 and 13 restore.
    /// </summary>
    public class FaultTests
    {
        /// <summary>
        /// Sets the length of one frame at 60 frames a second: 10,000,000 / 60 = 166,666 ticks.
        /// </summary>
        private static readonly TimeSpan Frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        [Fact]
        public void HoldingBResetsALevelThatHoldsATrigger()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(10);
                Level level = TestGame.LevelOf(world);

                game.Xdo("keydown b");
                // B is held for 240 frames, four seconds. The level counts as reset when the World
                // holds a different Level object.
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

                // The check runs right after Play returns, with no further frames stepped.
                Assert.Equal(TestGame.PlayerOf(level).Position, TestGame.Get<Vector2>(hud, "playerPos"));
            }
        }

        [Fact]
        public void PauseResumesAndQuitLeavesANewGameAtFourLivesAndNoBananas()
        {
            using (TestGame game = new TestGame())
            {
                game.Play(15);
                // Return maps to Start and the a key to the A button, so these two presses pause
                // the game and then resume it.
                game.Press("Return");
                Assert.True(game.pause);
                game.Press("a");
                Assert.False(game.pause);

                // Finishing level 15 with 2 lives and 9 bananas snapshots them for level 16.
                PlayerProfile.instance.noOfLives = 2;
                PlayerProfile.instance.noOfBananas = 9;
                PlayerProfile.instance.SetLevel(16);

                // Pausing again, Down and then A picks the second pause entry, which leaves for
                // the menu.
                game.Press("Return");
                game.Press("Down");
                game.Press("a");
                game.Step();
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));

                World world = game.Play(0);
                // One death in a fresh game must take the lives from four to three and leave the
                // bananas at 0. That shows the 2 lives and 9 bananas set for level 16 did not
                // carry over.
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
                // Single requires level 3 to hold exactly one crumpet.
                EnemyCrumpet crumpet = (EnemyCrumpet)TestGame.Entities(level).Single(e => e is EnemyCrumpet);
                // A cube just touching the crumpet's left side, and the player on its right.
                level.AddEntity(740, 659, 1, -1, 0f);
                TestGame.PlayerOf(level).Position = new Vector2(1000, 659);

                level.Update(new GameTime(Frame, Frame));
                float touched = crumpet.Position.X;
                // Frames 2 to 29 follow, each GameTime one frame later than the last. Afterwards
                // the crumpet must lie more than 20 pixels to the right of where it was after the
                // touch.
                for (int i = 2; i < 30; i++)
                    level.Update(new GameTime(Frame * i, Frame));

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
                // Twenty seconds of held A runs the scroll to its end. The three seconds after
                // release let endAlpha reach 255, and the press that follows is a fresh hit.
                game.Step(60 * 20);
                game.Xdo("keyup a");
                game.Step(60 * 3);
                Assert.Equal(255f, TestGame.Get<float>(credits, "endAlpha"));
                game.Press("a");
                game.Step();
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));

                game.Press("c");
                Assert.Equal(EGameState.CREDITS, game.Get<EGameState>("gameState"));
                // The second showing must start endAlpha back at 0.
                Assert.Equal(0f, TestGame.Get<float>(credits, "endAlpha"));
            }
        }

        /// <summary>
        /// Loads level 1 and adds the entity with the given index at (600, 400). The last entity in
        /// the list is taken to be the one just added.
        /// </summary>
        private static Level LevelWith(TestGame game, int entityIndex, out Entity entity)
        {
            Level level = new Level(game.Services, Path.Combine(StorageContainer.TitleLocation, "Content/Levels/1.lvl"), 1);
            level.AddEntity(600, 400, entityIndex, -1, 0f);
            entity = TestGame.Entities(level).Last();
            return level;
        }

        [Fact]
        public void QuitInTheLostControllerPauseOutsidePlayLeavesTheOptionsRunning()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                // Pressing Down twice and then A opens the options screen.
                game.Press("Down");
                game.Press("Down");
                game.Press("a");
                Assert.Equal(EGameState.OPTIONS, game.Get<EGameState>("gameState"));

                // The bound controller goes away and comes back; the pause it left is not drawn.
                InputState.instance.SetPlayerIndex(PlayerIndex.Two);
                game.Step(2);
                Assert.True(game.pause);
                InputState.instance.SetPlayerIndex(PlayerIndex.One);
                // Rebinding pad one, then Down and A, picks quit in that pause. The options screen
                // must stay current with the pause cleared.
                game.Press("Down");
                game.Press("a");
                game.Step(2);

                Assert.Equal(EGameState.OPTIONS, game.Get<EGameState>("gameState"));
                Assert.False(game.pause);
            }
        }

        [Fact]
        public void RotorForgivesASideGrazeButNotAHit()
        {
            using (TestGame game = new TestGame())
            {
                Entity rotor;
                Level level = LevelWith(game, 21, out rotor);
                Player player = TestGame.PlayerOf(level);
                Rectangle r = ((HazardRotor)rotor).BoundingRectangle;

                // 5 pixels into the rotor's right side, level with it.
                player.Position = new Vector2(r.Right + 14, r.Bottom + 30);
                level.Update(new GameTime(Frame, Frame));
                Assert.False(player.Dying);

                player.Position = new Vector2(r.Center.X, r.Bottom + 30);
                level.Update(new GameTime(Frame * 2, Frame));
                Assert.True(player.Dying);
            }
        }

        [Fact]
        public void MilkIsStompedFromAboveButNotFromBelow()
        {
            using (TestGame game = new TestGame())
            {
                Entity milk;
                Level level = LevelWith(game, 2, out milk);
                Player player = TestGame.PlayerOf(level);
                Rectangle m = ((Enemy)milk).BoundingRectangle;

                // The player's head 5 pixels into the milk's bottom, as a jump up into it.
                player.Position = new Vector2(m.Center.X, m.Bottom + 85);
                // The first Update may move the milk, so its rectangle is read again before the
                // stomp from above.
                level.Update(new GameTime(Frame, Frame));
                Assert.False(milk.Dying);

                m = ((Enemy)milk).BoundingRectangle;
                player.Position = new Vector2(m.Center.X, m.Top + 5);
                level.Update(new GameTime(Frame * 2, Frame));
                Assert.True(milk.Dying);
            }
        }

        [Fact]
        public void ALevelThatEndsWhileFadingInStillLoadsTheNext()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(0);
                // EndLevel is called right after Play, while level 0 is still fading in. After 20
                // frames the world must be on level 1 and faded set.
                TestGame.LevelOf(world).EndLevel();
                game.Step(20);
                Assert.Equal(1, TestGame.Get<int>(world, "levelIndex"));
                Assert.True(TestGame.Get<bool>(world, "faded"));

                // A second EndLevel must still reach level 2 within 60 frames.
                TestGame.LevelOf(world).EndLevel();
                game.Step(60);
                Assert.Equal(2, TestGame.Get<int>(world, "levelIndex"));
            }
        }

        [Fact]
        public void APressWhileTheTriggerTextIsHiddenDoesNotEndTheLevel()
        {
            using (TestGame game = new TestGame())
            {
                World world = game.Play(10);
                Level level = TestGame.LevelOf(world);
                Player player = TestGame.PlayerOf(level);
                ObjectTrigger trigger = (ObjectTrigger)TestGame.Entities(level).Single(e => e is ObjectTrigger);

                // A held while the player's feet are just inside the trigger's top as its text
                // types out.
                game.Xdo("keydown a");
                // A goes down once and stays down, so InputState reports at most one hit, on the
                // first frame. Resetting the position and velocity each frame holds the player's
                // feet 4 pixels inside the trigger's top.
                for (int i = 0; i < 60 * 6; i++)
                {
                    player.Position = new Vector2(trigger.Position.X, trigger.BoundingRectangle.Top + 4);
                    player.Velocity = Vector2.Zero;
                    game.Step();
                }
                game.Xdo("keyup a");

                // Landing in it shows the text and waits for A.
                player.Position = trigger.Position;
                game.Step(60);
                Assert.Same(level, TestGame.LevelOf(world));
                Assert.True(TestGame.Get<bool>(trigger, "drawText"));
            }
        }
    }
}
