/*
 * Drives the game's main window through TestGame and checks what the user would see or hear. It
 * taps named menu items, changes window activation and calls handlers directly, then checks which
 * screen is active, whether a play screen pauses, and which sound and power calls reach the phone
 * layer. PhoneCalls captures everything written to standard error while an action runs, so those
 * calls can be checked as plain text. Volume and configuration live in GameFrameworkStatics across
 * tests, so the sound test clears the stored sound setting before it ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using RenraRix.Games.PokerTwist;
using RenraRix.GameFramework;
using RenraRix.GameFramework.Sys;
using Xunit;

namespace RenraRixGames.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// These libc calls let PhoneCalls point file descriptor 2, standard error, at a file and
        /// then back again.
        /// </summary>
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int oldfd, int newfd);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>
        /// What the phone's stand-in writes to stderr while the action runs.
        /// </summary>
        private static string PhoneCalls(Action action)
        {
            // GetTempFileName creates the file empty, so the text read back holds only what the
            // action wrote.
            string path = Path.GetTempFileName();
            int file = open(path, 1);
            // dup keeps a copy of the real standard error. dup2 then makes descriptor 2 refer to
            // the temp file, so the phone layer's writes land in that file.
            int saved = dup(2);
            dup2(file, 2);
            try { action(); }
            finally { dup2(saved, 2); close(saved); close(file); }
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Gives the center of the named item on the menu screen, whichever screen is active. First
        /// throws InvalidOperationException when no item has that name.
        /// </summary>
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
                // Each pass starts from the menu. The tap opens the screen, PaintScreen must not
                // throw on it, and gf_switchformhandler brings the menu back so the next item's
                // position applies again.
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
                // This tap lands where the menu's options item lies. With the highscores screen
                // active, it must bring back the menu instead of opening options.
                g.Tap(MenuItem(g, "options"));
                Assert.Equal("menu", g.ActiveName);
            }
        }

        [Fact]
        public void ReturningToTheWindowPausesTheGame()
        {
            using (TestGame g = new TestGame())
            {
                g.Tap(MenuItem(g, "game"));
                GameForm game = g.Screen("game");
                // Dealing first puts cards on the screen before the window loses focus.
                g.Tap(TestGame.Center(TestGame.Field<Dictionary<string, LevelElement>>(game, "_buttons")["deal"].ElementPosition));
                // Deactivation alone raises no message. Only activating again shows the
                // welcome-back message and sets the private pauze flag.
                g.Activate(false);
                Assert.Null(game.Message);
                g.Activate(true);
                Assert.True(game.Message.Active);
                Assert.True(TestGame.Field<bool>(game, "pauze"));
                Menuitem welcomeback = game.Message.MenuItems[0];
                Assert.Equal("welcomeback", welcomeback.Name);

                // The button lies over a card; the tap that closes the message holds none.
                Point tap = TestGame.Center(welcomeback.Position);
                // Proving that a card lies under the button gives the last assertion its point:
                // had the tap reached the card, the card would now be selected.
                Assert.Contains(TestGame.Field<List<Card>>(game, "_playingcards"), c => c.ElementPosition.Contains(tap));
                g.Tap(tap);
                Assert.False(game.Message.Active);
                Assert.False(TestGame.Field<bool>(game, "pauze"));
                Assert.DoesNotContain(TestGame.Field<List<Card>>(game, "_playingcards"), c => c.Selected);

                // At the table too, the deal button takes no tap while the message is up.
                g.gf_switchformhandler("menu");
                g.Tap(MenuItem(g, "poker"));
                GameForm poker = g.Screen("poker");
                // Activating while the table is open raises its message. The deal tap behind that
                // message must leave the game in NewDeck.
                g.Activate(true);
                g.Tap(TestGame.Center(TestGame.Field<Dictionary<string, Menuitem>>(poker, "_buttons")["deal"].Position));
                Assert.True(poker.Message.Active);
                Assert.Equal(Gamestate.NewDeck, TestGame.Field<RenraRix.Games.PokerTwist.Poker.PokerGame>(poker, "_pg").GameState);
            }
        }

        [Fact]
        public void QuitClosesTheWindow()
        {
            // There is no using block because the quit item disposes the window itself, as
            // IsDisposed shows.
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
                // The expected text is the content path with forward slashes, followed by the
                // sound name and .wav.
                Assert.Contains("PlaySound " + GameFrameworkStatics.GetContentPath().Replace('\\', '/') + "score.wav", calls);

                GameFrameworkStatics.Soundvolume = RenraRix.GameFramework.Sys.SoundVolumes.OFF;
                calls = PhoneCalls(() => g.gf_playsoundhandler("score"));
                // With the volume OFF, the same handler call must write no PlaySound at all.
                Assert.DoesNotContain("PlaySound", calls);
                // A volume other than OFF is set here so that the Options sound item has a setting
                // to switch off and the game's speaker button has one to bring back.
                GameFrameworkStatics.Soundvolume = RenraRix.GameFramework.Sys.SoundVolumes.VERY_HIGH;

                // Sound Off in Options holds in jacks or better until its speaker button.
                g.Tap(MenuItem(g, "options"));
                GameForm options = g.Screen("options");
                // Tapping the sound item and then Close leaves sound off, as the volume check
                // after opening the game confirms.
                g.Tap(TestGame.Center(options.Menuitems.First(m => m.Name == "sound").Position));
                g.Tap(TestGame.Center(options.Menuitems.First(m => m.Name == "Close").Position));
                // Opening jacks or better is captured. It must neither play a sound nor write the
                // waveOutSetVolume call named below, and Soundvolume must still be OFF.
                calls = PhoneCalls(() => g.Tap(MenuItem(g, "game")));
                Assert.DoesNotContain("PlaySound", calls);
                Assert.DoesNotContain("waveOutSetVolume -1", calls);
                Assert.Equal(RenraRix.GameFramework.Sys.SoundVolumes.OFF, GameFrameworkStatics.Soundvolume);
                // The game's speaker button restores the volume that was set before Options
                // switched it off, VERY_HIGH here.
                g.Tap(TestGame.Center(TestGame.Field<Menuitem>(g.Screen("game"), "_volumebutton").Position));
                Assert.Equal(RenraRix.GameFramework.Sys.SoundVolumes.VERY_HIGH, GameFrameworkStatics.Soundvolume);
                // Clearing config_sound keeps the stored Options choice from reaching later tests
                // through the shared statics.
                GameFrameworkStatics.SetGameObject("config_sound", null);
            }
        }

        [Fact]
        public void DeviceCallsReachThePhone()
        {
            DeviceControl device = new DeviceControl();
            // Orientation 1 must come back unchanged from GetOrientation.
            device.ChangeOrientation(1);
            Assert.Equal(1, device.GetOrientation());

            // The phone's registry names the user activity event; MONO_REGISTRY_PATH points at
            // its stand-in.
            string calls = PhoneCalls(device.KeepBacklightOn);
            Assert.Contains("SystemIdleTimerReset", calls);
            Assert.Contains("SetSystemPowerState", calls);
            // The named event is opened only when the OS major version is above 5. On older
            // systems only the logged calls are checked.
            if (Environment.OSVersion.Version.Major > 5)
                Assert.NotNull(EventWaitHandle.OpenExisting("PowerManager/ActivityTimer/UserActivity"));
        }
    }
}
