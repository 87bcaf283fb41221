namespace RenraRix.Games.PokerTwist.Poker
{
    public partial class PokerDescission
    {
        /// <summary>
        /// A bet's level (Low, Medium, High) or the cards' (Bad, Average, Good). The chance levels
        /// DescissionHandler compares with an option's cards are the cards' levels.
        /// </summary>
        public enum Level
        {
            Low,
            Medium,
            High,
            Bad,
            Average,
            Good,
            ChanceLow = Bad,
            ChanceMedium = Average,
            ChanceHigh = Good
        }
    }
}
