using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Where one named asset lives: the resources folder (SavePath is the Resources-relative path)
    /// or a sandbox bundle (SavePath is the bundle name, Dependencies the bundles it needs).
    /// </summary>
    public class GameAssetInfo
    {
        public string FileName;
        public string FileVersion;
        public AssetSaveFolder SaveFolder;
        public string SavePath;
        public List<string> Dependencies = new List<string>();

        public GameAssetInfo() { }

        public GameAssetInfo(GameAssetInfo info)
        {
            FileName = info.FileName;
            FileVersion = info.FileVersion;
            SaveFolder = info.SaveFolder;
            SavePath = info.SavePath;
            Dependencies = new List<string>(info.Dependencies);
        }
    }
}
