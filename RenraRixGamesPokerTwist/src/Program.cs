/*
 * Entry point that runs the Game window's message loop, then aborts the main thread once that
 * window closes.
 */
namespace RenraRix.Games.PokerTwist
{
    using PokerTwist.Poker;
    using RenraRix.Games.PokerTwist;
    using System;
    using System.Threading;
    using System.Windows.Forms;

    internal static class Program
    {
        [MTAThread]
        private static void Main()
        {
            Application.Run(new Game());
            Thread.CurrentThread.Abort();
        }
    }
}
