namespace Garvibex
{
    /// <summary>
    /// The user data blocks. Each name is also the save file name under persistentDataPath.
    /// </summary>
    public enum UserDataType
    {
        InfoData = 0,
        LevelData = 1,
        CurrencyData = 2,
        CharacterData = 3,
        PackageData = 4,
        NoticeBoxData = 5,
    }
}
