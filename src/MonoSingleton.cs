using UnityEngine;

/// <summary>
/// A manager that lazily creates its own host GameObject on first access.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour
    where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject gameObject = new GameObject(typeof(T).Name);
                m_instance = gameObject.AddComponent<T>();
            }

            return m_instance;
        }
    }
}
