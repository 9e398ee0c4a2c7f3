using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Which markets border which, by land or by sea, from the areas' connection lists. A
    /// connection listed by either area joins both; land wins when both are listed.
    /// </summary>
    public class AreaAdjacencyMap
    {
        public class EdgeData
        {
            public int Destination;
            public bool Sea;
        }

        private Dictionary<int, List<EdgeData>> m_edges;

        public AreaAdjacencyMap(MarketConfiguration markets)
        {
            m_edges = new Dictionary<int, List<EdgeData>>();

            foreach (Area area in markets.Areas)
            {
                foreach (int code in area.LandConnections)
                {
                    AddEdge(area.Code, code, false);
                    AddEdge(code, area.Code, false);
                }
            }

            foreach (Area area in markets.Areas)
            {
                foreach (int code in area.SeaConnections)
                {
                    AddEdge(area.Code, code, true);
                    AddEdge(code, area.Code, true);
                }
            }
        }

        private void AddEdge(int from, int to, bool sea)
        {
            List<EdgeData> edges = GetNeighbours(from);
            if (!m_edges.ContainsKey(from))
            {
                m_edges[from] = edges;
            }

            foreach (EdgeData e in edges)
            {
                if (e.Destination == to)
                {
                    return;
                }
            }

            edges.Add(new EdgeData { Destination = to, Sea = sea });
        }

        /// <summary>
        /// Land neighbours first, then sea ones; empty for an area without connections.
        /// </summary>
        public List<EdgeData> GetNeighbours(int code)
        {
            List<EdgeData> edges;
            return m_edges.TryGetValue(code, out edges) ? edges : new List<EdgeData>();
        }

        /// <summary>
        /// The number of borders crossed on the shortest way from one market to another (0 for the
        /// same market, int.MaxValue when there is none); seaRoute tells whether that way crosses a
        /// sea.
        /// </summary>
        public int GetDistanceMultiplier(int from, int to, out bool seaRoute)
        {
            // Breadth-first search; each area is reached first by its shortest way.
            Dictionary<int, int> distance = new Dictionary<int, int>();
            Dictionary<int, bool> sea = new Dictionary<int, bool>();
            Queue<int> queue = new Queue<int>();
            distance[from] = 0;
            sea[from] = false;
            queue.Enqueue(from);

            while (queue.Count > 0)
            {
                int code = queue.Dequeue();
                if (code == to)
                {
                    seaRoute = sea[code];
                    return distance[code];
                }

                foreach (EdgeData e in GetNeighbours(code))
                {
                    if (!distance.ContainsKey(e.Destination))
                    {
                        distance[e.Destination] = distance[code] + 1;
                        sea[e.Destination] = sea[code] || e.Sea;
                        queue.Enqueue(e.Destination);
                    }
                }
            }

            seaRoute = false;
            return int.MaxValue;
        }
    }
}
