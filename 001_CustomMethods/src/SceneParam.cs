// Parameters handed to the next scene across a scene load; set them before LoadingManager.LoadScene.
public static class SceneParam
{
	public enum LoadingType
	{
		Stage,
		Quest
	}

	public static bool isParam;
	public static string param;
	public static LoadingType loadingType;
	public static string lastAction;
}
