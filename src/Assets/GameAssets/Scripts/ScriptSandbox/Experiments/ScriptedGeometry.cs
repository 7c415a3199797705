/*
 * Creates meshes and materials on request and keeps each in a list, so that OnDestroy can destroy
 * every recorded asset immediately when the component goes away.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptedGeometry : MonoBehaviour
{
    //Using lists in the event we remake all materials at runtime
    List<Material> scriptedMaterials = new List<Material>();
    List<Mesh> scriptedMesh = new List<Mesh>();

    /// <summary>
    /// Finds the shader by name, builds a material coloured with it, puts it on the renderer and
    /// records it for cleanup. The material created here is the one returned.
    /// </summary>
    public Material NewMaterial(string shaderName, Renderer renderer, Color color)
    {
        Material material = new Material(Shader.Find(shaderName));
        material.hideFlags = HideFlags.DontSave;
        material.color = color;
        renderer.material = material;
        scriptedMaterials.Add(material);
        scriptedMaterials.Add(renderer.material); //Cleanup the newly custom material
        return material;
    }

    public Mesh NewMesh(string meshName)
    {
        Mesh newMesh = new Mesh();
        newMesh.name = meshName;

        scriptedMesh.Add(newMesh);

        return newMesh;
    }

    private void OnDestroy()
    {
        for(int i = 0; i < scriptedMaterials.Count; i++)
        {
            DestroyImmediate(scriptedMaterials[i]);
        }

        scriptedMaterials.Clear();

        for (int i = 0; i < scriptedMesh.Count; i++)
        {
            DestroyImmediate(scriptedMesh[i]);
        }

        scriptedMesh.Clear();
    }
}
