// Stand-in for RhinoCommon (the Rhino 3D SDK), written from the plug-in's calls:
// meshes of Rhino.Geometry made from boxes and from cylinder extrusions.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>A face of a mesh: a quad A-B-C-D, or a triangle A-B-C with D = C.</summary>
    public struct MeshFace
    {
        public MeshFace(int a, int b, int c)
            : this(a, b, c, c)
        {
        }

        public MeshFace(int a, int b, int c, int d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public int A { get; }
        public int B { get; }
        public int C { get; }
        public int D { get; }
    }

    /// <summary>The vertices of a mesh.</summary>
    public class MeshVertexList : List<Point3d>
    {
        public Point3d[] ToPoint3dArray() => ToArray();
    }

    /// <summary>The faces of a mesh.</summary>
    public class MeshFaceList : List<MeshFace>
    {
    }

    /// <summary>A polygon mesh of vertices and faces whose corners index the vertices.</summary>
    public class Mesh
    {
        public MeshVertexList Vertices { get; } = new MeshVertexList();
        public MeshFaceList Faces { get; } = new MeshFaceList();

        /// <summary>True with at least one face, finite vertices and every face corner indexing a vertex.</summary>
        public bool IsValid =>
            Faces.Count > 0
            && Vertices.All(v => IsFinite(v.X) && IsFinite(v.Y) && IsFinite(v.Z))
            && Faces.All(f => new[] { f.A, f.B, f.C, f.D }.All(i => i >= 0 && i < Vertices.Count));

        private static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);

        /// <summary>
        /// A closed box mesh with one quad per side (the plug-in asks for 1, 1, 1; the counts are not subdivided here).
        /// Vertices, by normalized box parameters (x, y, z): 0 (0,0,0), 1 (1,0,0), 2 (1,1,0), 3 (0,1,0),
        /// 4 (0,0,1), 5 (1,0,1), 6 (1,1,1), 7 (0,1,1).
        /// Faces, each counter-clockwise seen from outside: 0 z- (0,3,2,1), 1 z+ (4,5,6,7), 2 y- (0,1,5,4),
        /// 3 x+ (1,2,6,5), 4 y+ (2,3,7,6), 5 x- (3,0,4,7).
        /// </summary>
        public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount)
        {
            var mesh = new Mesh();
            for (int z = 0; z <= 1; z++)
            {
                mesh.Vertices.Add(box.PointAt(0, 0, z));
                mesh.Vertices.Add(box.PointAt(1, 0, z));
                mesh.Vertices.Add(box.PointAt(1, 1, z));
                mesh.Vertices.Add(box.PointAt(0, 1, z));
            }

            mesh.Faces.Add(new MeshFace(0, 3, 2, 1));
            mesh.Faces.Add(new MeshFace(4, 5, 6, 7));
            mesh.Faces.Add(new MeshFace(0, 1, 5, 4));
            mesh.Faces.Add(new MeshFace(1, 2, 6, 5));
            mesh.Faces.Add(new MeshFace(2, 3, 7, 6));
            mesh.Faces.Add(new MeshFace(3, 0, 4, 7));
            return mesh;
        }

        public static Mesh CreateFromSurface(Surface surface) => surface?.ToMesh();
    }

    /// <summary>A surface that can be tessellated into a mesh.</summary>
    public abstract class Surface
    {
        internal abstract Mesh ToMesh();
    }

    /// <summary>A profile swept along a straight path; here only the circular profile of a cylinder.</summary>
    public class Extrusion : Surface
    {
        /// <summary>Number of sides of the tessellated cylinder.</summary>
        private const int Segments = 16;

        private readonly Cylinder _cylinder;
        private readonly bool _capBottom;
        private readonly bool _capTop;

        private Extrusion(Cylinder cylinder, bool capBottom, bool capTop)
        {
            _cylinder = cylinder;
            _capBottom = capBottom;
            _capTop = capTop;
        }

        public static Extrusion CreateCylinderExtrusion(Cylinder cylinder, bool capBottom, bool capTop) =>
            new Extrusion(cylinder, capBottom, capTop);

        /// <summary>
        /// Vertices 0..15 ring at Height1, 16..31 ring at Height2 (counter-clockwise about the axis), then the centres
        /// of the bottom and top caps; one quad per side and a triangle fan per cap.
        /// </summary>
        internal override Mesh ToMesh()
        {
            var mesh = new Mesh();
            var plane = _cylinder.BasePlane;
            double r = _cylinder.Radius;

            foreach (double h in new[] { _cylinder.Height1, _cylinder.Height2 })
            {
                for (int k = 0; k < Segments; k++)
                {
                    double a = 2 * System.Math.PI * k / Segments;
                    mesh.Vertices.Add(plane.PointAt(r * System.Math.Cos(a), r * System.Math.Sin(a), h));
                }
            }

            int bottomCentre = mesh.Vertices.Count;
            mesh.Vertices.Add(plane.PointAt(0, 0, _cylinder.Height1));
            mesh.Vertices.Add(plane.PointAt(0, 0, _cylinder.Height2));

            for (int k = 0; k < Segments; k++)
            {
                int next = (k + 1) % Segments;
                mesh.Faces.Add(new MeshFace(k, next, Segments + next, Segments + k));
                if (_capBottom)
                    mesh.Faces.Add(new MeshFace(bottomCentre, next, k));
                if (_capTop)
                    mesh.Faces.Add(new MeshFace(bottomCentre + 1, Segments + k, Segments + next));
            }
            return mesh;
        }
    }
}
