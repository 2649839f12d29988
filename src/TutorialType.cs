namespace Garvibex
{
    /// <summary>
    /// The tutorials the code starts by name. Each value is the tutorial's TutorialData id: 170001
    /// is the opening one (GameUIManager checks that id); the store tutorial, 179001, is only named
    /// by its id.
    /// </summary>
    public enum TutorialType
    {
        None = 0,
        StartGame = 170001,
        EquipWeapon = 170002,
        ChangeName = 170003,
        GetHonghunPiece = 170004,
        FirstDivination = 170005,
        Hummer = 170006,
        Luckystar = 170007,
        Paozhu = 170008,
        Caihongji = 170009,
    }
}
