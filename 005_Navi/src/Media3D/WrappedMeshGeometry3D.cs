/*
 * Lets a MeshGeometry3D be edited through plain collections. The constructor takes the mesh's
 * Positions, TriangleIndices, Normals and TextureCoordinates, detaches them from the mesh, and
 * clears them, so any existing mesh data is discarded. Until Dispose, the mesh holds null
 * collections. AddTriangle and AddRectangle append vertices, indices and a per-vertex face normal,
 * keeping the Positions and TriangleIndices counts equal. Dispose assigns the edited collections
 * back to the mesh and releases the wrapper's references.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    /// <summary>
    /// MeshGeometry3Dクラスにより直感的にメッシュを操作するためのラッパークラス
    /// </summary>
    internal class WrappedMeshGeometry3D : IDisposable
    {
        /// <summary>
        /// 破棄済みかどうかを格納するフィールド
        /// </summary>
        private bool disposed;
        /// <summary>
        /// ラップ対象
        /// </summary>
        private MeshGeometry3D mesh;
        /// <summary>
        /// 頂点プロパティ
        /// </summary>
        public Point3DCollection Positions { get; set; }
        /// <summary>
        /// Positionsのインデックスプロパティ
        /// <para>1面の数は必ず3であり、Positionsのインデックスを格納する</para>
        /// </summary>
        public Int32Collection TriangleIndices { get; set; }
        /// <summary>
        /// 法線べクトル
        /// </summary>
        public Vector3DCollection Normals { get; set; }
        /// <summary>
        /// テクスチャビットマップの座標プロパティ
        /// </summary>
        public PointCollection TextureCoordinates { get; set; }
        /// <summary>
        /// リソース開放
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The finaliser path is never taken here, because the only caller passes true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // If Release throws, the method returns before disposed is set, so a later
                    // Dispose tries the release again.
                    try
                    {
                        this.Release();
                    }
                    catch
                    {
                        return;
                    }
                }
                this.disposed = true;
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mesh">ラップ対象</param>
        public WrappedMeshGeometry3D(MeshGeometry3D mesh)
        {
            // Initialize runs immediately, so the mesh loses its collections as soon as it is
            // wrapped.
            this.mesh = mesh;
            this.Initialize();
        }
        /// <summary>
        /// 四角面の頂点座標を追加
        /// </summary>
        /// <param name="p0">四角面を構成する点1</param>
        /// <param name="p1">四角面を構成する点2</param>
        /// <param name="p2">四角面を構成する点3</param>
        /// <param name="p3">四角面を構成する点4</param>
        /// <param name="doCombine">点の結合フラグ</param>
        public void AddRectangle(Point3D p0, Point3D p1, Point3D p2, Point3D p3, bool doCombine = true)
        {
            // The quad is split along the p0–p2 diagonal into (p0, p1, p2) and (p2, p3, p0). Both
            // triangles keep the same winding, so for a planar quad their normals agree.
            this.AddTriangle(p0, p1, p2, doCombine);
            this.AddTriangle(p2, p3, p0, doCombine);
        }
        /// <summary>
        /// 頂点座標を追加
        /// </summary>
        /// <param name="p0">三角面を構成する点1</param>
        /// <param name="p1">三角面を構成する点2</param>
        /// <param name="p2">三角面を構成する点3</param>
        /// <param name="doCombine">点の結合フラグ</param>
        public void AddTriangle(Point3D p0, Point3D p1, Point3D p2, bool doCombine = true)
        {
            // One face normal is shared by all three vertices; it is not normalised.
            Vector3D normal = CalcNormal(p0, p1, p2);
            if (doCombine)
            {
                this.AddCoupledPoint(p0, normal);
                this.AddCoupledPoint(p1, normal);
                this.AddCoupledPoint(p2, normal);
            }
            else
            {
                this.Positions.Add(p0);
                this.Positions.Add(p1);
                this.Positions.Add(p2);
                // The count is read before each Add, so indices n, n+1 and n+2 match the three new
                // positions, given that the Positions and TriangleIndices counts are equal.
                this.TriangleIndices.Add(this.TriangleIndices.Count);
                this.TriangleIndices.Add(this.TriangleIndices.Count);
                this.TriangleIndices.Add(this.TriangleIndices.Count);
                this.Normals.Add(normal);
                this.Normals.Add(normal);
                this.Normals.Add(normal);
            }
        }
        /// <summary>
        /// 結合処理付きで追加
        /// <para>既存の同一頂点があればそのインデックスを参照する</para>
        /// </summary>
        /// <param name="adding">追加する座標</param>
        /// <param name="normal">法線</param>
        private void AddCoupledPoint(Point3D adding, Vector3D normal)
        {
            // Does a linear search over all positions, so each added point costs time proportional
            // to the current vertex count.
            bool joined = false;
            int index = 0;
            foreach (var point in this.Positions)
            {
                // On an exact match, the point and normal are still appended, but the index points
                // to the earlier equal position; both collections therefore grow by one.
                if (point.Equals(adding))
                {
                    this.Positions.Add(adding);
                    this.TriangleIndices.Add(index);
                    this.Normals.Add(normal);
                    joined = true;
                    break;
                }
                ++index;
            }
            // With no match, the index equals the current count, which is the position just
            // appended.
            if (!joined)
            {
                this.Positions.Add(adding);
                this.TriangleIndices.Add(this.TriangleIndices.Count);
                this.Normals.Add(normal);
            }
        }
        /// <summary>
        /// 法線を算出する
        /// </summary>
        /// <param name="p0">三角面を構成する点1</param>
        /// <param name="p1">三角面を構成する点2</param>
        /// <param name="p2">三角面を構成する点3</param>
        /// <returns>三角面に垂直な法線ベクトルを返すVector3D値。</returns>
        private static Vector3D CalcNormal(Point3D p0, Point3D p1, Point3D p2)
        {
            // The edges are p0→p1 and p1→p2. For (0,0,0), (1,0,0), (1,1,0) they are (1,0,0) and
            // (0,1,0), and their cross product is (0,0,1).
            Vector3D v0 = new Vector3D(p1.X - p0.X, p1.Y - p0.Y, p1.Z - p0.Z);
            Vector3D v1 = new Vector3D(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
            // The length equals twice the triangle's area, and a degenerate triangle gives the
            // zero vector.
            return Vector3D.CrossProduct(v0, v1);
        }
        /// <summary>
        /// ラップ（Facade）対象からデータを取得して保持する
        /// </summary>
        private void Initialize()
        {
            // Without a mesh, fresh collections are used, and Release later has nothing to assign
            // them to.
            this.Positions = this.mesh?.Positions ?? new Point3DCollection();
            this.TriangleIndices = this.mesh?.TriangleIndices ?? new Int32Collection();
            this.Normals = this.mesh?.Normals ?? new Vector3DCollection();
            this.TextureCoordinates = this.mesh?.TextureCoordinates ?? new PointCollection();
            // The mesh's properties are nulled so it no longer refers to the collections while
            // they are edited.
            if (null != this.mesh)
            {
                this.mesh.TextureCoordinates = null;
                this.mesh.Normals = null;
                this.mesh.TriangleIndices = null;
                this.mesh.Positions = null;
            }
            // Clearing also empties the collections taken from the mesh, so editing always starts
            // from nothing.
            this.Positions.Clear();
            this.TriangleIndices.Clear();
            this.Normals.Clear();
            this.TextureCoordinates.Clear();
        }
        /// <summary>
        /// 操作データをラップ（Facade）対象に戻す
        /// </summary>
        private void Release()
        {
            if (null != this.mesh)
            {
                // The same collection objects are reassigned, now holding the edited data.
                this.mesh.TextureCoordinates = this.TextureCoordinates;
                this.mesh.Normals = this.Normals;
                this.mesh.TriangleIndices = this.TriangleIndices;
                this.mesh.Positions = this.Positions;
                // The mesh reference is dropped, so a repeated Release does not reassign anything.
                this.mesh = (null)!;
            }
            this.TextureCoordinates = (null)!;
            this.Normals = (null)!;
            this.TriangleIndices = (null)!;
            this.Positions = (null)!;
        }
    }
}
