/// <summary>
/// The game's name for the house singleton: the one in the scene, or one created on first use, kept across scenes.
/// </summary>
public class Singleton<T> : Selrolor.Social.Clans.MonobehaviourSingleton<T> where T : UnityEngine.MonoBehaviour
{
}
