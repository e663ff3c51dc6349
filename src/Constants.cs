/// <summary>
/// Holds a shared scene path prefix and the opening scene's name.
/// </summary>
public class Constants {

    public const string SCENE_PATH = "Scenes/";

    public const string SCENE_ID_OPENSCENE = "OpenScene";
}
