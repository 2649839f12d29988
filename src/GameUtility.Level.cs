namespace Garvibex
{
    public static partial class GameUtility
    {
        /// <summary>
        /// The level index of a level id (its board number); 0 for an unknown id.
        /// </summary>
        public static int GetLevelByLevelId(int levelId)
        {
            return LevelDataManager.Instance.GetLevelIndex(levelId);
        }
    }
}
