namespace Garvibex
{
    /// <summary>
    /// A loaded asset kept in AssetManager's cache, with the number of scenes asking for it.
    /// </summary>
    public class GameAsset
    {
        public UnityEngine.Object Asset;
        public int Count;

        public GameAsset(UnityEngine.Object asset)
        {
            Asset = asset;
        }
    }
}
