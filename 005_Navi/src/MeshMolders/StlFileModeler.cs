/*
 * Copies each facet of FileData into the mesh as its own triangle with three new vertices, so no
 * vertices are shared between facets, and gives all three vertices the same facet normal. A null
 * FileData or a null Facets list appends nothing.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Navi.Media3D;

namespace Navi.MeshMolders
{
    /// <summary>
    /// STL形式のファイル用のデータからMeshを生成するクラスです。
    /// </summary>
    public class StlFileModeler : GeometryModeler
    {
        #region Constructors and Destructors

        /// <summary>
        /// <see cref="StlFileModeler"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public StlFileModeler() { }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Meshを生成するデータを取得、または設定します。
        /// </summary>
        /// <value>
        /// <see cref="StlFileData">STLデータ</see>です。
        /// 初期値は<see cref="DefaultFileData">データの既定値</see>です。
        /// </value>
        internal StlFileData FileData { get; set; } = StlFileModeler.DefaultFileData;

        #endregion

        #region Internal Methods

        /// <summary>
        /// <see cref="Geometry3D"/>に頂点、線分、法線ベクトル等を加えます。
        /// </summary>
        /// <param name="mesh">頂点等を加える<see cref="WrappedMeshGeometry3D">対象の図形</see></param>
        internal override void AppendMesh(WrappedMeshGeometry3D mesh)
        {
            var objects = this.FileData?.Facets;

            if (null == objects)
            {
                // Returning early leaves the mesh exactly as it was.
                return;
            }

            foreach (var item in objects)
            {
                // The index base is taken per facet, so each triangle indexes exactly the three
                // vertices just added.
                var firstIndex = mesh.Positions.Count;

                // Vertices keep the file's order, which fixes the triangle's winding.
                mesh.Positions.Add(item.Vertex1);
                mesh.Positions.Add(item.Vertex2);
                mesh.Positions.Add(item.Vertex3);

                // Passing true returns the stored normal unchanged, without normalizing it here.
                var normalValues = this.ToNormalResolved(item, true);
                mesh.Normals.Add(normalValues);
                mesh.Normals.Add(normalValues);
                mesh.Normals.Add(normalValues);

                mesh.TriangleIndices.Add(firstIndex + 0);
                mesh.TriangleIndices.Add(firstIndex + 1);
                mesh.TriangleIndices.Add(firstIndex + 2);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// <see cref="StlFacetData">STLファイルの面のデータ</see>から法線ベクトルを求めます。
        /// </summary>
        /// <param name="data"><see cref="StlFacetData">法線ベクトルを求めるデータ</see></param>
        /// <param name="useOriginal">データに指定されている法線ベクトルを使う場合は<c>true</c>、頂点から外積で求める場合は<c>false</c>。</param>
        /// <returns>計算した法線ベクトルを<see cref="Vector3D">三次元のベクトル</see>で返します。</returns>
        private Vector3D ToNormalResolved(StlFacetData data, bool useOriginal)
        {
            // With useOriginal false, the normal is the normalized cross product of the edges v2 -
            // v1 and v3 - v1, so it follows the vertex order. For example, (0,0,0), (1,0,0),
            // (0,1,0) gives (0,0,1).
            return useOriginal ? data.Normal : CrossProduct(data.Vertex2 - data.Vertex1, data.Vertex3 - data.Vertex1);

            Vector3D CrossProduct(Vector3D vectorA, Vector3D vectorB)
            {
                var result = Vector3D.CrossProduct(vectorA, vectorB);

                result.Normalize();

                return result;
            }
        }

        #endregion

        #region Internal Fields and Properties

        /// <summary>
        /// Meshを生成するデータの既定値を表します。このフィールドは定数です。
        /// </summary>
        internal const StlFileData DefaultFileData = null;

        #endregion
    }
}
