using UnityEngine;
namespace Garvibex
{
    /// <summary>
    /// NotCache is 0, so an unset cache type means not cached.
    /// </summary>
    public enum AssetCacheType
    {
        NotCache, // 不缓存
        CacheInScene, // 缓存到当前场景
        CacheAll, // 缓存所有
    }

    /// <summary>
    /// No member is 0, so default(AssetSaveFolder) matches no named folder.
    /// </summary>
    public enum AssetSaveFolder
    {
        resources = 1, //资源缓存在resource中 需要进行版本检查
        sandBox = 2,   //资源保存沙盒中
    }
}
