/*
 * Tests for the game framework and its helpers: path grids and shortest routes, animations, random
 * numbers, hit reports, high score files, scrolling backgrounds, the on-screen keyboard and menu
 * items. Tests that read content files or embedded images run inside a using block on a new
 * TestGame. Private state is read through TestGame.Field by field name, so renaming such a field
 * breaks these tests. Each high score test deletes its file first, so every run starts from an
 * empty board.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.GameFramework;
using RenraRix.GameFramework.Keyboard;
using RenraRix.GameFramework.Path;
using RenraRix.Games.PokerTwist;
using Xunit;

namespace RenraRixGames.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Two columns of cells joined by a row: x=0 from y=0 to 4, (1,2), and x=2 from y=2 to 4.
        /// </summary>
        private static List<PathLine> Grid()
        {
            // The rectangle passed to GetPaths sets 10 pixels per cell, as the pixel areas in
            // PathLinesCoverTheirCells bear out.
            List<Point> points = new List<Point>();
            for (int y = 0; y <= 4; y++) points.Add(new Point(0, y));
            points.Add(new Point(1, 2));
            for (int y = 2; y <= 4; y++) points.Add(new Point(2, y));
            return PathActions.GetPaths(points, new Rectangle(0, 0, 10, 10));
        }

        [Fact]
        public void ShortestRouteFollowsTheGrid()
        {
            List<PathLine> lines = Grid();
            // There are four runs between ends and junctions: (0,0)-(0,2), (0,2)-(0,4),
            // (0,2)-(2,2) and (2,2)-(2,4). Each run gives one line in each direction, so 4 × 2 =
            // 8.
            Assert.Equal(8, lines.Count);
            PathRoute route = new PathActions(lines).GetShortestRoute(new Point(0, 0), new Point(2, 4));
            Assert.Equal(new[] { "0|0 - 0|2", "0|2 - 2|2", "2|2 - 2|4" }, route.Lines.ConvertAll(l => l.ToString()));
            // Each of the three lines spans three cells, so the length is 3 + 3 + 3 = 9. The
            // junction cells count once on each line that holds them.
            Assert.Equal(9, route.GetRouteLength());

            // Two lines from one junction reach the target; the shorter one, listed second, wins.
            Point mid = new Point(5, 5);
            // The pixel positions are Point.Empty because routing reads only the grid points.
            List<PathLine> column = new List<PathLine> {
                new PathLine(new Point(0, 5), new Point(0, 7), Point.Empty, Point.Empty, mid),
                new PathLine(new Point(0, 0), new Point(0, 1), Point.Empty, Point.Empty, mid),
                new PathLine(new Point(0, 1), new Point(0, 9), Point.Empty, Point.Empty, mid),
                new PathLine(new Point(0, 1), new Point(0, 5), Point.Empty, Point.Empty, mid) };
            // The route stops at (0,5), where 0|5 - 0|7 holds (0,6). It spans 2 + 5 cells, against
            // 2 + 9 over 0|1 - 0|9.
            Assert.Equal(new[] { "0|0 - 0|1", "0|1 - 0|5" }, new PathActions(column).GetShortestRoute(new Point(0, 0), new Point(0, 6)).Lines.ConvertAll(l => l.ToString()));
        }

        /// <summary>
        /// Asks every route between two cells, in a row on one PathActions, and checks that each
        /// carries its points, starts on a line through the start, runs line to line and ends on
        /// a line holding the end.
        /// </summary>
        private static void AllRoutesReachTheirEnds(List<Point> cells)
        {
            // The same PathActions answers every pair, so a route search must not leave state that
            // spoils the next one.
            List<PathLine> lines = PathActions.GetPaths(cells, new Rectangle(0, 0, 10, 10));
            PathActions actions = new PathActions(lines);
            // Pairs are kept only when both cells are in column x=6 or neither is. That column is
            // cut off from the rest, so no route joins it to other cells.
            foreach (Point start in cells)
                foreach (Point end in cells.Where(c => c != start && (c.X == 6) == (start.X == 6)))
                {
                    PathRoute route = actions.GetShortestRoute(start, end);
                    string name = start + " > " + end;
                    // The route keeps the cells it was asked for, even when they lie inside a line
                    // rather than at its ends.
                    Assert.True(route.StartGridPoint == start && route.EndGridPoint == end, name);
                    Assert.True(route.Lines[0].GridPositions.Contains(start), name);
                    for (int i = 1; i < route.Lines.Count; i++)
                        Assert.True(route.Lines[i].StartGridPoint == route.Lines[i - 1].EndGridPoint, name);
                    // The last line need not hold the end cell itself. A line holding the end cell
                    // must also hold the route's final cell, as with 0|5 - 0|7 above.
                    Assert.True(lines.Any(l => l.GridPositions.Contains(end) && l.GridPositions.Contains(route.Lines.Last().EndGridPoint)), name);
                }
        }

        [Fact]
        public void ShortestRoutesGoRoundTheWalls()
        {
            // Columns x=0, 2 and 4 joined by the top row, and column x=6 cut off at (5,0).
            List<Point> columns = new List<Point>();
            // Row y=0 takes every x but 5, and rows 1 to 3 take only even x. This leaves columns
            // 0, 2, 4 and 6, joined at the top except for x=6.
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 7; x++)
                    if (y == 0 ? x != 5 : x % 2 == 0)
                        columns.Add(new Point(x, y));
            PathActions actions = new PathActions(PathActions.GetPaths(columns, new Rectangle(0, 0, 10, 10)));
            // The top row is split at (2,0), where column 2 meets it, so crossing from column 0 to
            // column 4 takes two row lines.
            Assert.Equal(new[] { "0|3 - 0|0", "0|0 - 2|0", "2|0 - 4|0", "4|0 - 4|3" }, actions.GetShortestRoute(new Point(0, 3), new Point(4, 3)).Lines.ConvertAll(l => l.ToString()));
            // Both cells lie on one line, so the route is that line alone.
            Assert.Equal(new[] { "0|3 - 0|0" }, actions.GetShortestRoute(new Point(0, 3), new Point(0, 0)).Lines.ConvertAll(l => l.ToString()));
            // The start is a junction, so the route begins with a line leaving it rather than one
            // passing through it.
            Assert.Equal(new[] { "2|0 - 0|0", "0|0 - 0|3" }, actions.GetShortestRoute(new Point(2, 0), new Point(0, 3)).Lines.ConvertAll(l => l.ToString()));
            Assert.Equal(new[] { "2|3 - 2|0", "2|0 - 4|0", "4|0 - 4|3" }, actions.GetShortestRoute(new Point(2, 3), new Point(4, 3)).Lines.ConvertAll(l => l.ToString()));
            AllRoutesReachTheirEnds(columns);

            // A ring of cells round a 3x2 wall block.
            List<Point> ring = new List<Point>();
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 5; x++)
                    if (x == 0 || x == 4 || y == 0 || y == 3)
                        ring.Add(new Point(x, y));
            // The bottom row between the corners must appear as a line of its own and not only as
            // the ends of columns.
            Assert.Contains(PathActions.GetPaths(ring, new Rectangle(0, 0, 10, 10)), l => l.GridPositions.Contains(new Point(2, 3)));
            AllRoutesReachTheirEnds(ring);

            // A row that runs left from the top of a column to a dead end.
            List<Point> corner = new List<Point> { new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(2, 1), new Point(2, 2) };
            // (0,0) is reached only by the row that runs left from (2,0), so a line must end
            // there.
            Assert.Contains(PathActions.GetPaths(corner, new Rectangle(0, 0, 10, 10)), l => l.GridPositions.Contains(new Point(0, 0)));
            AllRoutesReachTheirEnds(corner);
        }

        [Fact]
        public void PathLinesCoverTheirCells()
        {
            List<PathLine> lines = Grid();
            PathLine back = lines.Find(l => l.StartGridPoint == new Point(2, 2) && l.EndGridPoint == new Point(0, 2));
            Assert.Equal(new[] { new Point(2, 2), new Point(1, 2), new Point(0, 2) }, back.GridPositions);
            // From (20,20) to (0,20) with a midpoint of (5,5): X = min(20,0) = 0, Y = 20, width =
            // 20 + 5 × 2 = 30, height = 0 + 10 = 10.
            Assert.Equal(new Rectangle(0, 20, 30, 10), back.Position);
            PathActions actions = new PathActions(lines);
            Assert.Equal(new Point(2, 2), actions.GetAttachedPathLine(new Rectangle(25, 35, 1, 1)).StartGridPoint);
            // (15,5) falls between column 0 (x 0 to 10) and the row (y 20 to 30), so no line
            // covers it.
            Assert.Null(actions.GetAttachedPathLine(new Rectangle(15, 5, 1, 1)));
            // Each case reads as the direction from the second point towards the first, with y
            // growing downwards, so a smaller y is North.
            Assert.Equal(MovingDirection.East, actions.GetMovingDirection(new Point(5, 0), new Point(2, 0)).Key);
            Assert.Equal(MovingDirection.West, actions.GetMovingDirection(new Point(2, 0), new Point(5, 0)).Key);
            Assert.Equal(MovingDirection.North, actions.GetMovingDirection(new Point(0, 2), new Point(0, 5)).Key);
            Assert.Equal(MovingDirection.South, actions.GetMovingDirection(new Point(0, 5), new Point(0, 2)).Key);
        }

        [Fact]
        public void AnimationMovesAnElementToItsEnd()
        {
            LevelElement le = new LevelElement(new Rectangle(100, 100, 10, 10));
            Animation a = new Animation(new Point(100, 100), new Point(100, 40), MovingDirection.Vertical, 30);
            a.UpdateElementPosition(le);
            // One call moves 30 pixels, the last constructor argument, from y=100 to 70.
            Assert.Equal(new Point(100, 70), le.ElementPosition.Location);
            a.UpdateElementPosition(le);
            a.UpdateElementPosition(le);
            // Sixty pixels take two steps. The third call must leave the element at the end
            // without overshooting.
            Assert.True(a.Done);
            Assert.Equal(new Rectangle(100, 40, 10, 10), le.ElementPosition);

            // A delayed start: once it starts, its timer stops.
            Animation delayed = new Animation(new Point(100, 100), new Point(100, 40), MovingDirection.Vertical, 30);
            // A zero delay still goes through the Windows Forms timer.
            delayed.AddDelay(TimeSpan.Zero);
            // The timer's Tick runs only through the message loop, so DoEvents is pumped up to 200
            // times, about two seconds, before giving up.
            for (int i = 0; i < 200 && !delayed.Started; i++)
            {
                Thread.Sleep(10);
                System.Windows.Forms.Application.DoEvents();
            }
            Assert.True(delayed.Started);
            // The timer is read by its private name, to check that it is switched off once the
            // animation starts.
            Assert.False(TestGame.Field<System.Windows.Forms.Timer>(delayed, "_timer").Enabled);
        }

        [Fact]
        public void MathsShufflesAndDraws()
        {
            List<int> cards = Enumerable.Range(0, 300).ToList();
            // The wait bounds the shuffle to ten seconds, so a shuffle that never ends fails the
            // test instead of stalling the run.
            Assert.True(Task.Run(() => cards.ShuffleList()).Wait(10000));
            // Sorting back to 0..299 shows the shuffle only reorders: no value is lost or
            // duplicated.
            Assert.Equal(Enumerable.Range(0, 300), cards.OrderBy(c => c));
            bool[] coins = Enumerable.Range(0, 200).Select(i => Maths.Random()).ToArray();
            // With 200 draws, a run of only one value has a chance of 2 × 2^-200, so both values
            // must show.
            Assert.Contains(true, coins);
            Assert.Contains(false, coins);
            Assert.All(Enumerable.Range(0, 20).Select(i => Maths.RandomDouble()), d => Assert.InRange(d, 0.0, 0.9999999));
        }

        [Fact]
        public void LevelElementReportsHits()
        {
            LevelElement le = new LevelElement(new Rectangle(10, 10, 20, 20));
            List<object> hits = new List<object>();
            // The method group hits.Add converts to HitHandler because it takes an object.
            le.hithandler += new LevelElement.HitHandler(hits.Add);
            // A rectangle that does not meet the element gives false and must not raise the event.
            Assert.False(le.Checkhit(new Rectangle(40, 40, 1, 1)));
            Assert.Empty(hits);
            Assert.True(le.Checkhit(new Rectangle(15, 15, 1, 1)));
            Assert.Same(le, Assert.Single(hits));
        }

        [Fact]
        public void HighscoresSaveAndReload()
        {
            using (new TestGame())
            {
                // Backslashes become slashes so the delete finds the file where paths use slashes.
                // File.Delete does nothing when the file is missing.
                File.Delete(GameFrameworkStatics.GetContentPath().Replace('\\', '/') + "test_scores.xml");
                Highscores scores = new Highscores("test_scores.xml", new[] { "type" });
                // On an empty board, 0 does not qualify but any positive score does.
                Assert.False(scores.CheckHighscore(0));
                Assert.True(scores.CheckHighscore(1));
                Score s = new Score() { _Name = "Ann", _Score = 500, _Level = 2 };
                s.SetCustomField("type", "jacksorbetter");
                scores.AddScore(s);

                // A second Highscores on the same file reads back what AddScore wrote, custom
                // field included.
                Score read = Assert.Single(new Highscores("test_scores.xml", new[] { "type" }).Scores);
                Assert.Equal("Ann", read._Name);
                Assert.Equal(500, read._Score);
                Assert.Equal("jacksorbetter", read.GetCustomField("type"));
            }
        }

        [Fact]
        public void BackgroundsScrollAndReload()
        {
            using (new TestGame())
            {
                GameForm form = new GameForm(new Rectangle(0, 0, 800, 480));
                form.InitBackground("game.gif", MovingDirection.Horizontal, MovingAction.Repeat);
                Background background = form._backgrounds[0];
                List<int> xs = new List<int>();
                using (Bitmap b = new Bitmap(800, 480))
                using (Graphics g = Graphics.FromImage(b))
                    for (int i = 0; i < 3; i++)
                    {
                        form.Draw(g);
                        xs.Add(background.X);
                    }
                // Three draws give three different X values, so the repeating background moves on
                // every draw.
                Assert.Equal(3, xs.Distinct().Count());

                Bitmap game = background.BMPBackground;
                background.FileName = "options.gif";
                // Setting FileName must load a new bitmap, sized as the embedded options image,
                // rather than keep the old one.
                Assert.NotSame(game, background.BMPBackground);
                Assert.Equal(GameFrameworkStatics.GetEmbeddedBitmap(".Backgrounds.options.gif").Size, background.BMPBackground.Size);
            }
        }

        [Fact]
        public void HighscoreBoardKeepsTheBestTen()
        {
            using (new TestGame())
            {
                File.Delete(GameFrameworkStatics.GetContentPath().Replace('\\', '/') + "ten_scores.xml");
                Highscores scores = new Highscores("ten_scores.xml", new string[0]);
                for (int i = 1; i <= 10; i++)
                {
                    Assert.True(scores.CheckHighscore(i * 100));
                    scores.AddScore(new Score() { _Name = "P" + i, _Score = i * 100 });
                }
                // The board is full with a lowest score of 100, so 1 is refused and 101 is
                // accepted.
                Assert.False(scores.CheckHighscore(1));
                Assert.True(scores.CheckHighscore(101));
                // The two high scores push out 100 and 200, leaving 5000, 4000 and 1000 down to
                // 300.
                scores.AddScore(new Score() { _Name = "Top", _Score = 5000 });
                scores.AddScore(new Score() { _Name = "Next", _Score = 4000 });

                // The live board and the board reread from the file must agree.
                foreach (Highscores board in new[] { scores, new Highscores("ten_scores.xml", new string[0]) })
                {
                    Assert.Equal(10, board.Scores.Count);
                    Assert.Equal(new[] { 5000, 4000, 1000 }, board.Scores.Take(3).Select(s => s._Score));
                    Assert.Equal(300, board.Scores.Min(s => s._Score));
                }
            }
        }

        [Fact]
        public void KeyboardTypesTheTappedKeys()
        {
            using (new TestGame())
            {
                FormKeyboard keyboard = new FormKeyboard(new Rectangle(0, 0, 800, 480));
                List<FormKeyboardKey> keys = TestGame.Field<List<FormKeyboardKey>>(keyboard, "_keys");
                List<FormKeyboard.FormKeyboardKeys> typed = new List<FormKeyboard.FormKeyboardKeys>();
                keyboard.keyactionhandler += new FormKeyboard.KeyActionHandler(typed.Add);
                foreach (string name in new[] { "A", "B", "BACKSPACE", "ENTER" })
                    keyboard.CheckHit(TestGame.Center(keys.Find(k => k.Name == name).Position));
                // (0,0) lies on no key, so typed stays at four entries.
                keyboard.CheckHit(new Point(0, 0));

                Assert.Equal(new[] { FormKeyboard.FormKeyboardKeys.A, FormKeyboard.FormKeyboardKeys.B, FormKeyboard.FormKeyboardKeys.Backspace, FormKeyboard.FormKeyboardKeys.Enter }, typed.ToArray());
                // Backspace removed B, and Enter adds no text, so only A is left.
                Assert.Equal("A", TestGame.Field<string>(keyboard, "_typed"));

                // A machine whose locale writes a decimal comma lays out the same keys.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // German culture writes decimals with a comma, so reading the key layout must not
                // depend on the current culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    keyboard = new FormKeyboard(new Rectangle(0, 0, 800, 480));
                }
                finally
                {
                    // The culture is restored even if construction throws, so other tests on this
                    // thread are not affected.
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                Assert.Equal(keys.Select(k => k.Position), TestGame.Field<List<FormKeyboardKey>>(keyboard, "_keys").Select(k => k.Position));

                // A keyboard background comes from the embedded images when it is not on disk.
                Assert.Equal(GameFrameworkStatics.GetEmbeddedBitmap(".Backgrounds.options_playername.jpg").Size, GameFrameworkStatics.GetContentBitmap("\\Backgrounds\\options_playername.jpg").Size);
            }
        }

        [Fact]
        public void MenuitemCyclesItsInnerItems()
        {
            Menuitem item = new Menuitem("level", new Rectangle(0, 0, 10, 10), MenuItemAction.SelectMultiple);
            item.AddInnerItems(new List<Menuitem> { new Menuitem() { Name = "easy" }, new Menuitem() { Name = "normal" }, new Menuitem() { Name = "hard" } });
            // A SelectMultiple item moves its active inner item from easy to normal.
            item.ItemAction(false);
            Assert.Equal("normal", item.GetActiveInnerItem().Name);
            item.ItemAction(true);
            item.ItemAction(true);
            Assert.Equal("hard", item.GetActiveInnerItem().Name);
            Assert.True(item.GetActiveInnerItem().Active);

            Menuitem plain = new Menuitem("menu", new Rectangle(0, 0, 10, 10), MenuItemAction.FormChange);
            plain.AddInnerItems(new List<Menuitem> { new Menuitem() { Name = "a" }, new Menuitem() { Name = "b" } });
            // A FormChange item does not cycle, so the first inner item stays active.
            plain.ItemAction(false);
            Assert.Equal("a", plain.GetActiveInnerItem().Name);

            // The active item keeps bouncing frame after frame.
            Menuitem bouncing = new Menuitem("quit", new Rectangle(0, 0, 10, 10), MenuItemAction.Quitgame) { Active = true };
            using (Bitmap b = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(b))
                for (int i = 0; i < 12; i++)
                    bouncing.Draw(g);
            Assert.NotEqual(0, bouncing.Bounceamount);

            using (new TestGame())
            {
                Menuitem speaker = new Menuitem("volume", new Rectangle(700, 400, 40, 30), MenuItemAction.SelectMultiple);
                // The string overload builds inner items from image names, so it needs the
                // TestGame resources. Each item takes the outer item's 40×30 size.
                speaker.AddInnerItems(new[] { "speaker_on", "speaker_off" });
                Assert.Equal(new Size(40, 30), speaker.GetActiveInnerItem().Position.Size);
            }
        }
    }
}
