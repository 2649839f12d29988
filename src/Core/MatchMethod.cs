namespace Garvibex.Core
{
    public enum MatchMethod
    {
        None,
        MatchThree,
        MatchFourH,
        MatchFourV,
        MatchL,
        MatchT,
        MatchFive,
        /// <summary>
        /// Two blocks swapped that go off as one unit without a line: a five with a block, or two
        /// special blocks. It makes no new block and scores no shape.
        /// </summary>
        Switch,
    }
}
