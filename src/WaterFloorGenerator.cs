/*
 * Builds one combined mesh holding a unit cube at the Position of every Barrier block in a
 * BoardLayout, with a MeshCollider and a kinematic Rigidbody, as a single child of this object.
 * MakeWaterFloor first removes earlier children and their meshes, then calls GenerateMesh once per
 * barrier; GenerateMesh appends to four scratch lists that the Create helpers fill with 24
 * vertices, normals and uvs and 36 triangle indices per cube. The lists are copied into the mesh
 * and then cleared, so each call starts from empty lists.
 */
using WelreVik;
using System.Collections.Generic;
using UnityEngine;

public class WaterFloorGenerator : MonoBehaviour
{
    /// <summary>
    /// Sections built here, kept so their meshes can be destroyed on the next build.
    /// </summary>
    private List<GameObject> levelSections = new List<GameObject>();
    /// <summary>
    /// Vertices per cube: 6 faces times 4, each face with its own corners so normals stay flat;
    /// must equal the length of CreateCubeVertices.
    /// </summary>
    private int VertexCountIndex = 24;
    /// <summary>
    /// Scratch buffers shared across GenerateMesh calls; index i in vertices, normals and uvs
    /// describes the same vertex.
    /// </summary>
    private List<Vector3> vertices = new List<Vector3>();
    private List<int> triangles = new List<int>();
    private List<Vector3> normals = new List<Vector3>();
    private List<Vector2> uvs = new List<Vector2>();

    public void MakeWaterFloor(BoardLayout boardLayout)
    {
        // Destroy is deferred to the end of the frame, so old sections are still present while the
        // new one is built. Each old section's own mesh goes with it.
        foreach (Transform child in base.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
        foreach (GameObject section in this.levelSections)
        {
            UnityEngine.Object.Destroy(section.GetComponent<MeshFilter>().sharedMesh);
        }
        this.levelSections.Clear();
        GameObject levelSection = new GameObject();
        MeshFilter filter = levelSection.AddComponent<MeshFilter>();
        MeshCollider collider = levelSection.AddComponent<MeshCollider>();
        Rigidbody body = levelSection.AddComponent<Rigidbody>();
        float sectionLength = 0f;
        float sectionWidth = 0f;
        float sectionHeight = 0f;
        int meshCount = 0;
        // Kinematic, so the floor takes part in collisions but physics never moves it.
        body.isKinematic = true;
        // Reading filter.mesh gives the filter a new mesh instance of its own, which the next
        // build destroys through sharedMesh.
        Mesh sharedMesh = filter.mesh;
        sharedMesh.Clear();
        Vector3 position = new Vector3();
        // With no Barrier blocks the lists stay empty and the section gets an empty mesh.
        for (int i = 0; i < boardLayout.Blocks.Count; i++)
        {
            if (boardLayout.Blocks[i].Type == BlockType.Barrier)
            {
                // The Type check limits this cast to barrier entries.
                BarrierBlock block = (BarrierBlock)boardLayout.Blocks[i];
                position = block.Position;
                sectionLength = 1f;
                sectionWidth = 1f;
                sectionHeight = 1f;
                this.GenerateMesh(sectionLength, sectionWidth, sectionHeight, meshCount, position);
                // meshCount counts barriers, not loop indices, so cube n's indices start at 24*n
                // however many other blocks lie between.
                meshCount++;
            }
        }
        // With Unity's default 16-bit index format a mesh holds up to 65535 vertices, that is 2730
        // cubes at 24 each.
        sharedMesh.vertices = this.vertices.ToArray();
        sharedMesh.normals = this.normals.ToArray();
        sharedMesh.uv = this.uvs.ToArray();
        // Assigned after vertices, since Unity checks triangle indices against the vertex count
        // already set.
        sharedMesh.triangles = this.triangles.ToArray();
        sharedMesh.RecalculateBounds();
        // The collider takes the finished mesh, so collisions match the drawn cubes.
        collider.sharedMesh = sharedMesh;
        this.levelSections.Add(levelSection);
        levelSection.transform.position = position;
        levelSection.transform.SetParent(base.transform, true);
        // Vertex coordinates already include each block's Position, so the section sits at zero
        // local offset and cubes land at their block positions in this object's space.
        levelSection.transform.localPosition = Vector3.zero;
        this.vertices.Clear();
        this.triangles.Clear();
        this.normals.Clear();
        this.uvs.Clear();
    }

    private void GenerateMesh(float length, float width, float height, int meshCount, Vector3 location)
    {
        // x spans length, y spans width and z spans height; "upper" corners have +z and "Top"
        // corners +y. With location (3,0,5) and all sizes 1 the cube spans x 2.5 to 3.5, y -0.5 to
        // 0.5, z 4.5 to 5.5.
        Vector3 upperLeft = new Vector3(-length * 0.5f, -width * 0.5f, height * 0.5f) + location;
        Vector3 upperRight = new Vector3(length * 0.5f, -width * 0.5f, height * 0.5f) + location;
        Vector3 lowerRight = new Vector3(length * 0.5f, -width * 0.5f, -height * 0.5f) + location;
        Vector3 lowerLeft = new Vector3(-length * 0.5f, -width * 0.5f, -height * 0.5f) + location;
        Vector3 upperLeftTop = new Vector3(-length * 0.5f, width * 0.5f, height * 0.5f) + location;
        Vector3 upperRightTop = new Vector3(length * 0.5f, width * 0.5f, height * 0.5f) + location;
        Vector3 lowerRightTop = new Vector3(length * 0.5f, width * 0.5f, -height * 0.5f) + location;
        Vector3 lowerLeftTop = new Vector3(-length * 0.5f, width * 0.5f, -height * 0.5f) + location;
        this.vertices.AddRange(this.CreateCubeVertices(upperLeft, upperRight, lowerRight, lowerLeft, upperLeftTop, upperRightTop, lowerRightTop, lowerLeftTop));
        // Shifts this cube's indices past all earlier cubes' vertices; the third cube (meshCount
        // 2) starts at 48.
        this.triangles.AddRange(this.CreateCubeTriangles(this.VertexCountIndex * meshCount));
        this.normals.AddRange(this.CreateCubeNormals());
        Vector2 uv00 = new Vector2(0f, 0f);
        Vector2 uv10 = new Vector2(1f, 0f);
        Vector2 uv01 = new Vector2(0f, 1f);
        Vector2 uv11 = new Vector2(1f, 1f);
        this.uvs.AddRange(this.CreateCubeUvs(uv00, uv10, uv01, uv11));
    }

    /// <summary>
    /// Each face of four vertices k..k+3 becomes triangles (k+3,k+1,k) and (k+3,k+2,k+1), 12 in
    /// all; with offset 48 the first is 51,49,48.
    /// </summary>
    private List<int> CreateCubeTriangles(int previousVertCount) => 
        new List<int>
        {
            3 + previousVertCount,
            1 + previousVertCount,
            previousVertCount,
            3 + previousVertCount,
            2 + previousVertCount,
            1 + previousVertCount,
            7 + previousVertCount,
            5 + previousVertCount,
            4 + previousVertCount,
            7 + previousVertCount,
            6 + previousVertCount,
            5 + previousVertCount,
            11 + previousVertCount,
            9 + previousVertCount,
            8 + previousVertCount,
            11 + previousVertCount,
            10 + previousVertCount,
            9 + previousVertCount,
            15 + previousVertCount,
            13 + previousVertCount,
            12 + previousVertCount,
            15 + previousVertCount,
            14 + previousVertCount,
            13 + previousVertCount,
            19 + previousVertCount,
            17 + previousVertCount,
            16 + previousVertCount,
            19 + previousVertCount,
            18 + previousVertCount,
            17 + previousVertCount,
            23 + previousVertCount,
            21 + previousVertCount,
            20 + previousVertCount,
            23 + previousVertCount,
            22 + previousVertCount,
            21 + previousVertCount
        };

    /// <summary>
    /// Groups of four in face order bottom (low y), left (low x), forward (high z), back (low z),
    /// right (high x), top (high y), matching the order in CreateCubeNormals.
    /// </summary>
    private List<Vector3> CreateCubeVertices(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 p5, Vector3 p6, Vector3 p7) => 
        new List<Vector3>
        {
            p0,
            p1,
            p2,
            p3,
            p7,
            p4,
            p0,
            p3,
            p4,
            p5,
            p1,
            p0,
            p6,
            p7,
            p3,
            p2,
            p5,
            p6,
            p2,
            p1,
            p7,
            p6,
            p5,
            p4
        };

    /// <summary>
    /// Every face gets the same corners in order (1,1),(0,1),(0,0),(1,0), so each face shows the
    /// whole texture and the list has 24 entries.
    /// </summary>
    private List<Vector2> CreateCubeUvs(Vector2 _00, Vector2 _10, Vector2 _01, Vector2 _11)
    {
        List<Vector2> list = new List<Vector2>();
        int faceCount = 6;
        for (int i = 0; i < faceCount; i++)
        {
            list.Add(_11);
            list.Add(_01);
            list.Add(_00);
            list.Add(_10);
        }
        return list;
    }

    private List<Vector3> CreateCubeNormals()
    {
        List<Vector3> normals = new List<Vector3>();
        Vector3 up = Vector3.up;
        Vector3 down = Vector3.down;
        Vector3 forward = Vector3.forward;
        Vector3 back = Vector3.back;
        Vector3 left = Vector3.left;
        Vector3 right = Vector3.right;
        // Four normals per face in the face order of CreateCubeVertices, so each vertex gets its
        // face's outward direction.
        normals.Add(down);
        normals.Add(down);
        normals.Add(down);
        normals.Add(down);
        normals.Add(left);
        normals.Add(left);
        normals.Add(left);
        normals.Add(left);
        normals.Add(forward);
        normals.Add(forward);
        normals.Add(forward);
        normals.Add(forward);
        normals.Add(back);
        normals.Add(back);
        normals.Add(back);
        normals.Add(back);
        normals.Add(right);
        normals.Add(right);
        normals.Add(right);
        normals.Add(right);
        normals.Add(up);
        normals.Add(up);
        normals.Add(up);
        normals.Add(up);
        return normals;
    }

    private class LevelSquare
    {
        private Vector3 upperLeft;
        private Vector3 upperRight;
        private Vector3 lowerRight;
        private Vector3 lowerLeft;

        private LevelSquare(Mesh levelVertices)
        {
        }
    }
}
