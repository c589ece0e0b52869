/*
 * Scales the texture tiling of a three-point line renderer's shared material by the line's length,
 * so the texture density stays the same as the beam stretches. Each LateUpdate while visible, it
 * adds up the two segment lengths and writes a horizontal scale into three texture slots, each
 * with its own offset.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineRendererTiling : MonoBehaviour {

    public float tilingPerUnit = 1.0f;

    public Vector2 tilingMainBeam = Vector2.one;
    public Vector2 tilingSmallBeam1 = Vector2.one;
    public Vector2 tilingSmallBeam2 = Vector2.one;

    LineRenderer _line;
    float _lineLength;

    /// <summary>
    /// Sized for exactly three points, because the length sum reads indices 0, 1 and 2.
    /// </summary>
    Vector3[] _pointPositions;

    Material _mat;

    void Start ()
    {
        _lineLength = 0.0f;

        _line = GetComponent<LineRenderer>();
        _pointPositions = new Vector3[3];
        // Changing the shared material affects every renderer that uses it, not just this line.
        _mat = _line.sharedMaterial;
    }

    void LateUpdate()
    {
        if (!_line.isVisible)
            return;

        _line.GetPositions(_pointPositions);

        _lineLength = Vector3.Distance(_pointPositions[1], _pointPositions[0]);
        _lineLength += Vector3.Distance(_pointPositions[2], _pointPositions[1]);

        // For example, with tilingPerUnit 1 and segments of 2 and 3 units, tiling is 5, so
        // _MainTex gets an x scale of 6 with the default tilingMainBeam, and the y scale is taken
        // unchanged from each vector.
        float tiling = tilingPerUnit * _lineLength;

        _mat.SetTextureScale(
            "_MainTex", 
            new Vector2(tiling + tilingMainBeam.x, tilingMainBeam.y));

        _mat.SetTextureScale(
            "_SmallBeamTex1",
            new Vector2(tiling + tilingSmallBeam1.x, tilingSmallBeam1.y));

        _mat.SetTextureScale(
            "_SmallBeamTex2",
            new Vector2(tiling + tilingSmallBeam2.x, tilingSmallBeam2.y));
    }
}
