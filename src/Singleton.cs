using UnityEngine;

/// <summary>
/// Base of the game's components. Inst is the live instance among the loaded objects (active ones
/// first); when there is none, a new GameObject named after T is made with T added.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T inst;

    public static T Inst
    {
        get
        {
            if (inst == null)
            {
                inst = FindObjectOfType<T>() ?? FindObjectOfType<T>(true) ?? new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return inst;
        }
    }
}
