using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points to be covered, in the local space of the object they are checked against, and the grid
/// they were laid on. gridSize is in pixels at 100 per unit: a point counts as reached within
/// gridSize.x * 0.01 local units.
/// </summary>
public class ScribbleCheckData : MonoBehaviour
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize;
}
