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
    }
}
