/*
 * Labels the world positions of vertices 0 and 1 of the sprite's mesh, computed once with
 * localToWorldMatrix.MultiplyPoint3x4 and once with TransformPoint, so the two methods can be
 * compared.
 */
using UnityEngine;

public class SpriteCornerPositionTest : MonoBehaviour
{
    public SpriteRenderer m_SpriteRenderer;
    // Start is called before the first frame update
    void Start()
    {
        var sprite = m_SpriteRenderer.sprite;
        var triangles = sprite.triangles;
        var vertices = sprite.vertices;
    }

    private void OnGUI()
    {
        GUIStyle lableStyle = new GUIStyle();
        lableStyle.fontSize = 50;

        // Both use this object's transform, so they match the renderer only if it sits on this
        // object.
        Matrix4x4 localToWorldMatrix = transform.localToWorldMatrix;
        Vector2 rightTopCorner = m_SpriteRenderer.sprite.vertices[0];
        Vector2 rightBottomCorner = m_SpriteRenderer.sprite.vertices[1];

        GUILayout.Label(string.Format("rightTopCorner{0}", localToWorldMatrix.MultiplyPoint3x4(rightTopCorner)), lableStyle);
        GUILayout.Label(string.Format("rightBottomCorner{0}", transform.TransformPoint(rightBottomCorner)), lableStyle);
    }
}
