// Stands in for Unity's engine: SceneManagement (one scene).
namespace UnityEngine.SceneManagement;

public struct Scene { }
public static class SceneManager
{
	public static Scene GetActiveScene() => new Scene();
}
