using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using RenraRix.GameFramework;
using Xunit;

namespace RenraRixGames.Tests
{
    public class MainWindowTests
    {
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int oldfd, int newfd);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>
        /// What the phone's stand-in writes to stderr while the action runs.
        /// </summary>
        private static string PhoneCalls(Action action)
        {
            string path = Path.GetTempFileName();
            int file = open(path, 1);
            int saved = dup(2);
            dup2(file, 2);
            try { action(); }
            finally { dup2(saved, 2); close(saved); close(file); }
            return File.ReadAllText(path);
        }

        private static Point MenuItem(TestGame g, string name)
        {
            return TestGame.Center(g.Screen("menu").Menuitems.First(m => m.Name == name).Position);
        }

        [Fact]
        public void MenuItemsOpenTheirScreens()
        {
            using (TestGame g = new TestGame())
            {
                Assert.Equal("menu", g.ActiveName);
                Assert.Equal(new Size(800, 480), g.ClientSize);
                foreach (string screen in new[] { "game", "poker", "highscores", "options" })
                {
                    g.Tap(MenuItem(g, screen));
                    Assert.Equal(screen, g.ActiveName);
                    Assert.True(g.Screen(screen).Initiated);
                    g.PaintScreen();
                    g.gf_switchformhandler("menu");
                }
            }
        }

        [Fact]
        public void HighscoresTapReturnsToMenu()
        {
            using (TestGame g = new TestGame())
            {
                g.Tap(MenuItem(g, "highscores"));
                g.Tap(TestGame.Center(g.Screen("highscores").Menuitems[0].Position));
                Assert.Equal("menu", g.ActiveName);
            }
        }

        [Fact]
        public void ReturningToTheWindowPausesTheGame()
        {
            using (TestGame g = new TestGame())
            {
                g.Tap(MenuItem(g, "game"));
                g.Activate(false);
                Assert.Null(g.Screen("game").Message);
                g.Activate(true);
                Assert.True(g.Screen("game").Message.Active);
                Assert.Equal("welcomeback", g.Screen("game").Message.MenuItems[0].Name);
            }
        }

        [Fact]
        public void QuitClosesTheWindow()
        {
            TestGame g = new TestGame();
            g.Tap(MenuItem(g, "quit"));
            Assert.True(g.IsDisposed);
        }

        [Fact]
        public void SoundsReachThePhoneUntilMuted()
        {
            using (TestGame g = new TestGame())
            {
                GameFrameworkStatics.Soundvolume = RenraRix.GameFramework.Sys.SoundVolumes.HIGH;
                string calls = PhoneCalls(() => g.gf_playsoundhandler("score"));
                Assert.Contains("PlaySound " + GameFrameworkStatics.GetContentPath().Replace('\\', '/') + "score.wav", calls);

                GameFrameworkStatics.Soundvolume = RenraRix.GameFramework.Sys.SoundVolumes.OFF;
                calls = PhoneCalls(() => g.gf_playsoundhandler("score"));
                Assert.DoesNotContain("PlaySound", calls);
                GameFrameworkStatics.Soundvolume = RenraRix.GameFramework.Sys.SoundVolumes.VERY_HIGH;
            }
        }
    }
}
