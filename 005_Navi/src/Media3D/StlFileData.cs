/*
 * Plain data holders for a parsed STL model: a header string and a sequence of triangular facets,
 * each with a normal and three vertices; the defaults avoid nulls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Navi.Media3D
{
    public class StlFileData
    {
        public string                  Header { get; set; } = string.Empty;
        public IEnumerable<StlFacetData> Facets { get; set; } = Enumerable.Empty<StlFacetData>();
    }

    public class StlFacetData
    {
        public Vector3D Normal  { get; set; }
        public Point3D Vertex1 { get; set; }
        public Point3D Vertex2 { get; set; }
        public Point3D Vertex3 { get; set; }
    }
}
