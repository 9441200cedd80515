/*
 * Gives camera post effects a material built lazily from the assigned shader. The getter returns
 * null while the shader is missing or unsupported, and it retries on each access.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class PostEffectBase : MonoBehaviour
{
    public Shader shader;
    private Material _material;

    public Material _Material
    {
        get
        {
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }

            return _material;
        }
    }

    protected Material GenerateMaterial(Shader shader)
    {
        if (shader == null)
        {
            return null;
        }

        if (!shader.isSupported)
        {
            return null;
        }

        Material m_Material = new Material(shader);
        // DontSave keeps the generated material out of saved scenes and assets.
        m_Material.hideFlags = HideFlags.DontSave;
        if (m_Material)
        {
            return m_Material;
        }

        return null;
    }
}
