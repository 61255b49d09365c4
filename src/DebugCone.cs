/*
 * Builds a cone mesh on this object that mirrors a BlowingBehaviour's reach and angle, rebuilding
 * the vertices every frame so changes to either show up live.
 */
using UnityEngine;

public class DebugCone : MonoBehaviour
{
    [SerializeField]
    private Material m_debugConeMat;
    [SerializeField]
    private BlowingBehaviour m_blowingBehaviour;
    /// <summary>
    /// Both cone fields are overwritten from m_blowingBehaviour by the UpdateCone call in
    /// CreateCone, so their inspector values are replaced at Start.
    /// </summary>
    [SerializeField]
    private float m_coneLength = 5f;
    [SerializeField]
    private float m_coneAngle = 45;

    private Mesh m_mesh;

    // Use this for initialization
    void Start()
    {
        CreateCone();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCone();
    }

    void CreateCone()
    {
        gameObject.AddComponent<MeshFilter>();
        gameObject.AddComponent<MeshRenderer>();

        m_mesh = GetComponent<MeshFilter>().mesh;
        GetComponent<Renderer>().material = m_debugConeMat;

        UpdateCone();
    }

    void UpdateCone()
    {
        m_coneLength = m_blowingBehaviour.m_reach;
        m_coneAngle = m_blowingBehaviour.m_blowingAngle;

        // The angle is measured from the axis: reach 5 and angle 45 give radius tan(45°)·5 = 5 at
        // the far end, and angles near 90 give very large radii.
        float radius = Mathf.Tan(Mathf.Deg2Rad * m_coneAngle) * m_coneLength;

        m_mesh.Clear();

        // Vertex 0 is the apex, 1 to 8 ring the base every 45 degrees (radius/√2 gives the
        // diagonal x and y), and 9 is the base center.
        m_mesh.vertices = new Vector3[] {
            new Vector3 (0, 0, 0),
            new Vector3 (0, radius, m_coneLength ),
            new Vector3 (radius / Mathf.Sqrt(2), radius / Mathf.Sqrt(2), m_coneLength ),
            new Vector3 (radius, 0, m_coneLength ),
            new Vector3 (radius / Mathf.Sqrt(2), -1 * radius / Mathf.Sqrt(2), m_coneLength ),
            new Vector3 (0, -1 * radius, m_coneLength ),
            new Vector3 ( -1 * radius / Mathf.Sqrt(2), -1 * radius / Mathf.Sqrt(2), m_coneLength ),
            new Vector3 ( -1 * radius, 0, m_coneLength ),
            new Vector3 ( -1 * radius / Mathf.Sqrt(2), radius / Mathf.Sqrt(2), m_coneLength ),
            new Vector3 (0, 0, m_coneLength) };

        Vector2[] uvs = new Vector2[m_mesh.vertices.Length];
        m_mesh.uv = uvs;

        // The first eight triangles fan the sides from the apex, and the last eight close the base
        // around vertex 9.
        m_mesh.triangles = new int[] {
			0, 1, 2,
			0, 2, 3,
			0, 3, 4,
			0, 4, 5,
			0, 5, 6,
			0, 6, 7,
			0, 7, 8,
			0, 8, 1,
			2, 1, 9,
			3, 2, 9,
			4, 3, 9,
			5, 4, 9,
			6, 5, 9,
			7, 6, 9,
			8, 7, 9,
			1, 8, 9	};
    }
}
