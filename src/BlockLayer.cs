using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input-blocking layers over everything: Show puts one on top, Remove takes the last one away,
/// Remove(index) the one at that index. Layers destroyed with their scene leave the list.
/// </summary>
public static class BlockLayer
{
    private static List<GameObject> m_Layers = new List<GameObject>();

    public static void Show(string prefabName)
    {
        m_Layers.RemoveAll(layer => !layer);
        m_Layers.Add(Object.Instantiate(Resources.Load<GameObject>(prefabName)));
    }

    public static void Remove()
    {
        m_Layers.RemoveAll(layer => !layer);
        if (m_Layers.Count > 0)
        {
            Remove(m_Layers.Count - 1);
        }
    }

    public static void Remove(int index)
    {
        m_Layers.RemoveAll(layer => !layer);
        Object.Destroy(m_Layers[index]);
        m_Layers.RemoveAt(index);
    }
}
