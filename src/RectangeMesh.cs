/*
 * Builds a unit-square mesh made of a 10×10 grid of separate triangles and, after PlayEffect,
 * pushes each triangle along its own random direction for MoveTime seconds, then pulls it back and
 * snaps it to its saved position. Start assigns a two-triangle square to the MeshFilter and at
 * once replaces it through StartTile; Update animates while isTile is set, and the BoxCollider2D
 * stays off until the return ends. Directions and rest positions are recorded only on the first
 * animated frame and reused by every later effect.
 */
using UnityEngine;
using  System.Collections.Generic;

[RequireComponent(typeof(Mesh), typeof(MeshRenderer))]
public class RectangeMesh : MonoBehaviour
{

    private Mesh mesh;
    private bool isTile;

    public float MoveSpeed =1f;

    public float MoveTime = 10f;
    private float totalTime = 0f;
    private bool isFirstMove;
    /// <summary>
    /// Random direction per triangle, keyed by the index of its first vertex.
    /// </summary>
    Dictionary<int, Vector3> dire = new Dictionary<int, Vector3>();
    private bool isadd = true;
    /// <summary>
    /// Rest position of each vertex, keyed by vertex index, used for the final snap back.
    /// </summary>
    Dictionary<int, Vector3> ver = new Dictionary<int, Vector3>();
    // Use this for initialization
    void Start()
    {
        Vector3[] ver =
        {
           new Vector3(0,0,0),new Vector3(0,1,0),new Vector3(1,1,0),
            new Vector3(0,0,0), new Vector3(1,1,0),new Vector3(1,0,0)
        };
        Vector2[] uv =
        {
            new Vector2(0,0),new Vector2(0,1),new Vector2(1,1),
            new Vector2(0,0),new Vector2(1,1),new Vector2(1,0)
        };
        int[] triangles =
        {
          0,1, 2,
          3,4,5
        };
        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        mesh.vertices = ver;
        mesh.uv = uv;
        mesh.triangles = triangles;

        StartTile();
    }

    public void StartTile()
    {
        // 10×10 cells × 2 triangles × 3 vertices = 600 entries; no vertex is shared between
        // triangles, which lets them separate.
        Vector3[] ver2 = new Vector3[600];
        Vector2[] uv = new Vector2[600];
        int[] triangles2 = new int[600];
        int insert = 0;
        int inser2 = 0;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                ver2[insert++] = (new Vector3(i * 0.1f, j * 0.1f, 0f));
                ver2[insert++] = (new Vector3(i * 0.1f, (j + 1) * 0.1f));
                ver2[insert++] = (new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f));
                ver2[insert++] = (new Vector3(i * 0.1f, j * 0.1f, 0f));
                ver2[insert++] = (new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f));
                ver2[insert++] = (new Vector3((i + 1) * 0.1f, j * 0.1f));

                // UV equals the vertex's x and y, so the texture spans the whole unit square
                // across all cells.
                uv[inser2++] = ((new Vector3(i * 0.1f, j * 0.1f, 0f)));
                uv[inser2++] = ((new Vector3(i * 0.1f, (j + 1) * 0.1f)));
                uv[inser2++] = ((new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f)));
                uv[inser2++] = ((new Vector3(i * 0.1f, j * 0.1f, 0f)));
                uv[inser2++] = ((new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f)));
                uv[inser2++] = ((new Vector3((i + 1) * 0.1f, j * 0.1f)));
            }
        }
        // Triangle indices are simply 0 to 599, three consecutive vertices per triangle.
        for (int i = 0; i < ver2.Length; i++)
        {
            triangles2[i] = i;
        }

        mesh.vertices = ver2;
        mesh.uv = uv;
        mesh.triangles = triangles2;
    }

    // Update is called once per frame
    void Update()
    {
        if (isTile)
        {
   
            // totalTime rises past MoveTime, then falls below zero, so the return phase takes
            // about as long as the outward phase.
            if (isadd)
            {
                totalTime += Time.deltaTime;
                if (totalTime > MoveTime)
                {
                    isadd = false;
                }
            }
            else
            {
                totalTime -= Time.deltaTime;
                if (totalTime < 0)
                {
                    isTile = false;
                }
            }
            // Unity hands back a copy of the vertex array, so the edits only show after the
            // assignment at the end of the loop.
            Vector3[] vers = mesh.vertices;

            // Stepping by 3 moves each triangle as a rigid piece using the single direction stored
            // at its first vertex.
            for (int i = 0; i < vers.Length; i += 3)
            {
                if (!isFirstMove)
                {
                    dire[i] = (new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f));
                    ver[i] = vers[i];
                    ver[i + 1] = vers[i + 1];
                    ver[i + 2] = vers[i + 2];
                }
                if (isadd)
                {
                    vers[i] += dire[i] * Time.deltaTime * MoveSpeed;
                    vers[i + 1] += dire[i] * Time.deltaTime * MoveSpeed;
                    vers[i + 2] += dire[i] * Time.deltaTime * MoveSpeed;
                }
                else
                {
                    vers[i] -= dire[i] * Time.deltaTime * MoveSpeed;
                    vers[i + 1] -= dire[i] * Time.deltaTime * MoveSpeed;
                    vers[i + 2] -= dire[i] * Time.deltaTime * MoveSpeed;

                    // isTile is false only on the final frame; snapping back removes drift left by
                    // uneven frame times.
                    if (!isTile)
                    {
                        vers[i] = ver[i];
                        vers[i+1] = ver[i+1];
                        vers[i+2] = ver[i+2];
                        GetComponent<BoxCollider2D>().enabled = true;

                    }
                }
            
            }
            isFirstMove = true;
            mesh.vertices = vers;
        }
    }

    public void PlayEffect()
    {
        isTile = true;
        isadd = true;
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
