/*
 * Builds a flat quad GameObject at runtime. A ScriptedGeometry component creates and records the
 * mesh and material so both are destroyed with the object. The mesh is filled, assigned, tinted
 * with an unlit shader and placed, and it can get a thin box collider.
 */
using UnityEngine;

public class PlaneMaker : MonoBehaviour
{
    public static GameObject CreatePlane(string name, Color color, Vector3 position, Vector3 rotation, Vector2 size, bool createCollider = true)
    {
        GameObject planeGO = new GameObject("GeneratedPlane", typeof(MeshRenderer), typeof(MeshFilter));
        var scriptedGeometry = planeGO.AddComponent<ScriptedGeometry>();
        Mesh planeMesh = scriptedGeometry.NewMesh("Scripted_Plane_Mesh");

        // Size is a half-extent: size (1, 2) gives a quad 2 wide and 4 tall, centred on the origin
        // in local XY.
        planeMesh.vertices = new Vector3[]
        {
            new Vector3(-size.x, -size.y, 0),
            new Vector3(size.x, -size.y, 0),
            new Vector3(size.x, size.y, 0),
            new Vector3(-size.x, size.y, 0)
        };

        planeMesh.uv = new Vector2[]
        {
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(1, 1),
            new Vector2(0, 1)
        };

        planeMesh.triangles = new int[] { 0, 3, 2, 0, 2, 1 };

        planeMesh.RecalculateNormals();
        planeMesh.RecalculateBounds();

        MeshFilter filter = planeGO.GetComponent<MeshFilter>();
        filter.mesh = planeMesh;

        scriptedGeometry.NewMaterial("Unlit/UnlitAlphaWithFade", planeGO.GetComponent<Renderer>(), color);

        planeGO.transform.position = position;
        planeGO.transform.rotation = Quaternion.Euler(rotation);

        if(createCollider)
        {
            BoxCollider boxCollider = planeGO.AddComponent<BoxCollider>();
            // Added after the mesh is assigned, the collider sizes X and Y from the mesh bounds;
            // depth 0.1 gives the flat plane some volume.
            boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y, 0.1f);
        }

        planeGO.name = name;

        return planeGO;
    }
}
