/// <summary>
/// String constants for three scene names, kept in one place so every use matches.
/// </summary>
public static class Scenes 
{
  public const string mainMenu = "MainMenu";
	public const string loadingScene = "loadingScene";
	public const string gameScene = "GameScene";
}
