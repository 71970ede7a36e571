using System.Collections.Generic;

namespace WELDAREX.Extand
{
    /// <summary>
    /// Vertex set of a graph; HouseType puts the merged wall end nodes in it.
    /// </summary>
    public class Graph<T>
    {
        private List<T> vertices;

        public Graph(int capacity)
        {
            vertices = new List<T>(capacity);
        }

        public void AddVertex(T vertex)
        {
            vertices.Add(vertex);
        }
    }
}
