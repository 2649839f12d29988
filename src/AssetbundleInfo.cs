/*
 * Holds name, version, hash and size fields for one asset bundle, plus a constructor that copies
 * every field from another instance.
 */
namespace Garvibex
{
    public class AssetbundleInfo
    {
        public string AssetbundleName;
        public string Version;
        public string Md5;
        public string lenght;
        public int AssetSize;

        public AssetbundleInfo(){}
			
        /// <summary>
        /// Passing a null info throws NullReferenceException at the first field read.
        /// </summary>
        public AssetbundleInfo(AssetbundleInfo info)
        {
            AssetbundleName = info.AssetbundleName;
            Version = info.Version;
            Md5 = info.Md5;
            lenght = info.lenght;
            AssetSize = info.AssetSize;
        }
    }
}
