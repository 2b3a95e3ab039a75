/// <summary>
/// The section of the game a scene belongs to; SceneChanger loads one section at a time.
/// </summary>
public enum TypeLevelSection
{
    MainMenu,
    Game
}
