using UnityEngine;

/// <summary>
/// The game's tuning values.
/// </summary>
public class SeniaDefineScriptableObject : ScriptableObject
{
    private static SeniaDefineScriptableObject m_instance;

    public static SeniaDefineScriptableObject instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = CreateInstance<SeniaDefineScriptableObject>();
            }

            return m_instance;
        }
    }

    // y is the violet that one BP costs.
    public Vector2 bpRecovberCost = new Vector2(1, 2.5f);
}
