/*
 * Scrolls this object's main material texture by animationVector units per second, wrapping the
 * offset each frame.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AnimatedUV : MonoBehaviour
{
    #region member variables
    public Vector2 animationVector = Vector2.right;
    private Vector2 _textureOffset;
    #endregion

    protected void Update()
    {
        _textureOffset.x = AnimateTextureOffset(_textureOffset.x, animationVector.x);
        _textureOffset.y = AnimateTextureOffset(_textureOffset.y, animationVector.y);
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", _textureOffset);
    }

    float AnimateTextureOffset(float textureOffset, float animDir)
    {
        // Float % keeps the sign, so a negative direction gives offsets in (-1, 0]; e.g. 0.95 +
        // 0.1 becomes 0.05.
        return (textureOffset + animDir * Time.deltaTime) % 1.0f;
    }
}
