using System.Collections.Generic;
using System.Linq;
using Map;

namespace EntityOperators
{
    public static class GraphAlgo
    {
        /// <summary>
        /// Disjoint set approach - two edges are connected if they have the same parent.
        /// https://www.guru99.com/disjoint-set-data-structure.html
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="edges"></param>
        /// <param name="disjoint"></param>
        /// <returns></returns>
        public static bool FindDisjoint<T>(IEnumerable<T> nodes, IEnumerable<(T, T)> edges, out List<List<T>> disjoint)
        {
            disjoint = null;

            // Every edge endpoint must be among nodes. find_root reads node_to_parent with the
            // indexer, so an unknown endpoint throws KeyNotFoundException.
            if (!FindComponents(nodes, edges, out var node_to_parent, out var clusters))
            {
                return false;
            }

            // There is one list per root, so each list is one connected component.
            disjoint = clusters.Values.ToList();

            return disjoint.Count > 0;
        }

        public static bool FindComponents<T>(IEnumerable<T> nodes, IEnumerable<(T, T)> edges, out Dictionary<T, T> node_to_parent, out KeyedList<T, T> clusters)
        {
            clusters = null;

            // Duplicates are removed first because ToDictionary throws on a repeated key.
            var node_array = nodes?.Distinct()?.ToArray();

            node_to_parent = find_connected_components(node_array, edges, out var n_components);

            // Null or empty nodes, or null edges, give false with clusters left null.
            if (node_to_parent != null && n_components >= 1)
            {
                clusters = new KeyedList<T, T>(n_components);

                foreach (var node in node_array)
                {
                    // Grouping by root puts all nodes of one component under the same key.
                    clusters.Add(find_root(node, node_to_parent), node);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// https://en.wikipedia.org/wiki/Disjoint-set_data_structure
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="edges"></param>
        /// <param name="n_components"></param>
        /// <returns></returns>
        private static Dictionary<T, T> find_connected_components<T>(IEnumerable<T> nodes, IEnumerable<(T, T)> edges, out int n_components)
        {
            n_components = 0;

            if (nodes == null || !nodes.Any() || edges == null)
            {
                return null;
            }

            // Every node starts as its own root. rank holds the size of the tree under a root.
            var node_to_parent = nodes.ToDictionary(node => node, node => node);
            var rank = nodes.ToDictionary(node => node, node => 1);

            bool union(T a, T b)
            {
                var a_parent = find_root(a, node_to_parent);
                var b_parent = find_root(b, node_to_parent);

                if (a_parent.Equals(b_parent))
                {
                    // A self edge, or an edge already inside one component, changes nothing.
                    return false;
                }

                // The root of the smaller tree is attached under the larger tree's root, whose size
                // then absorbs it. Example: roots of size 1 and 3 give one root of size 4. On a tie,
                // b's root goes under a's.
                bool less_than = rank[a_parent] < rank[b_parent];

                var (old_root, new_root) = less_than ? (a_parent, b_parent) : (b_parent, a_parent);

                node_to_parent[old_root] = new_root; // the old root now points at the new root
                rank[new_root] += rank[old_root];    // the new root's size takes in the old tree

                return true;
            }

            // Counting starts at one component per node, and each union of two different roots
            // removes one. Example: 5 nodes with edges (1,2), (2,3), (1,3) leave 3 components,
            // because the third edge finds a shared root.
            n_components = nodes.Count();

            foreach (var (edge_0, edge_1) in edges)
            {
                if (union(edge_0, edge_1))
                {
                    n_components--;
                }
            }

            return node_to_parent;
        }

        /// <summary>
        /// Find the root of this node. In doing so, we have to walk up the
        /// node to parent dictionary until we hit a node whose parent is itself
        /// and then return it as the root. Otherwise, bubble the results back
        /// down the chain to each child doing a swap as you go. If there is only
        /// one cluster (the non-disjoint case), then this cost should be amortized
        /// to a constant.
        /// 
        /// https://en.wikipedia.org/wiki/Disjoint-set_data_structure
        /// </summary>
        /// <param name="node"></param>
        /// <param name="node_to_parent"></param>
        /// <returns></returns>
        private static T find_root<T>(T node, IDictionary<T, T> node_to_parent)
        {
            // The dictionary is rewritten during the walk, so it must not be enumerated at the
            // same time.
            var parent = node_to_parent[node];

            while (!node.Equals(parent))  // ha ... this should destroy a huge number of links
            {
                // Each node on the walk is re-pointed to its grandparent and the walk jumps there,
                // halving the path. Example: for the chain a→b→c→d with d its own parent, the call
                // returns d and leaves a pointing at c and c pointing at d.
                var super_parent = node_to_parent[parent];
                node_to_parent[node] = super_parent;

                node   = super_parent;
                parent = node_to_parent[node];
            }

            return node;
        }

        /// <summary>
        /// http://blog.8bitzen.com/posts/01-04-2017-finding-connected-components-graph/
        /// https://stackoverflow.com/questions/11863885/how-to-find-all-the-connected-components-of-a-graph
        /// </summary>
        /// <param name="edges"></param>
        public static bool FindConnected<T>(T start, IEnumerable<T> nodes, IEnumerable<(T, T)> edges, out List<T> connected)
        {
            connected = null;

            var node_array = nodes?.Distinct()?.ToArray();

            var groups = find_connected_components(node_array, edges, out var n_components);

            // start must be one of nodes; otherwise the result is false and connected is null.
            if (groups == null || !groups.ContainsKey(start))
            {
                return false;
            }

            var start_root = find_root(start, groups);

            connected = new List<T>();

            // start itself is included in connected.
            foreach (var node in node_array)
            {
                if (find_root(node, groups).Equals(start_root))
                {
                    connected.Add(node);
                }
            }

            return connected.Count > 0;
        }

        /// <summary>
        /// In the set of edges, there could be many independent cycles.
        /// This returns this list of cycles. Reuse of vertices is apparently
        /// ok. The root should not be repeated in the cycle. This code
        /// came from the below link, but it has been revised:
        /// 
        /// https://www.techiedelight.com/find-simple-cycles-directed-graph/
        /// </summary>
        /// <param name="edges"></param>
        /// <returns></returns>
        public static IList<IList<T>> FindCycles<T>(IEnumerable<(T, T)> edges) where T : System.IComparable
        {
            if (edges == null)
            {
                throw new System.ArgumentNullException("edges cannot be null");
            }

            // edges is enumerated more than once, so it must yield the same items each time.
            var remainder = new Dictionary<(T, T), int>(edges.Count());
            var graph     = new Dictionary<T, HashSet<T>>(edges.Count());

            foreach (var (v0, v1) in edges)
            {
                // Self loops are dropped and never appear in a cycle.
                if (v0.Equals(v1))
                {
                    continue;
                }

                // The graph is undirected, so each edge is linked both ways.
                link(v0, v1);
                link(v1, v0);

                // Keys are ordered so (a,b) and (b,a) share one count. A repeated edge raises the
                // count, so it can be walked that many times.
                var key = edge_key(v0, v1);

                // multi-edges would otherwise get obliterated
                remainder[key] = remainder.TryGetValue(key, out var count) ? count + 1 : 1;
            }

            var cycles = new List<IList<T>>();

            // Each pass consumes at least its first edge, so the loop ends once every edge count
            // is spent.
            while (remainder.Count > 0)
            {
                // take the root of a cycle to be the first observed edge, i.e.
                // this gets the first reachable vertex of this cycle
                var kvp   = remainder.First();
                // The root is both on the stack and marked visited, so a walk back into it closes
                // a cycle.
                var root  = kvp.Key.Item1;
                var edge  = kvp.Key;
                var stack = new Stack<T>(Enumerable.Repeat(root, 1));

                // ok to visit vertices multiple times in a cycle
                // creating a cycle of independent parts
                var visited_vertices = new HashSet<T>
                {
                    root
                };

                // has to have a reference to both the remainder and the resulting
                // list of edges in order to pull this off.
                traverse_graph(edge, stack, visited_vertices);
            }

            return cycles;

            // create a complete graph ... all edges
            void link(T v0, T v1)
            {
                if (!graph.TryGetValue(v0, out var outgoing_edges))
                {
                    graph[v0] = outgoing_edges = new HashSet<T>();
                }

                outgoing_edges.Add(v1);
            }

            // pick up from the remainder vertices until all are used.
            void traverse_graph((T, T) edge, Stack<T> vertices_traversed, HashSet<T> visited_vertices)
            {
                var key = edge_key(edge.Item1, edge.Item2);

                // because we modified the remainder list to get a unique
                // cycling, this may be past a count of zero (deleted).
                if (!remainder.TryGetValue(key, out var count))
                {
                    return;
                }

                count--;

                if (count == 0)
                {
                    // key not found - count = 0
                    remainder.Remove(key);
                }
                else
                {
                    remainder[key] = count;
                }

                // Cannot traverse down an edge into an already visited
                // vertex. If this is the case, then we have a cycle and
                // should store it.
                if (!visited_vertices.Add(edge.Item2))
                {
                    // The stack enumerates newest first, so the cycle lists the closing vertex,
                    // then the path back to it, and ends with that vertex again. Example: edges
                    // (1,2), (2,3), (3,1) from root 1 yield [1, 3, 2, 1].
                    var cycle = new List<T> { edge.Item2 };

                    // The stack and the visited set gain and lose vertices together, so the
                    // closing vertex is always found on the stack.
                    foreach (var vertex in vertices_traversed)
                    {
                        cycle.Add(vertex);

                        if (vertex.Equals(edge.Item2))
                        {
                            break;  // we are done
                        }
                    }

                    cycles.Add(cycle);
                    return;
                }

                // continue along the cycle
                vertices_traversed.Push(edge.Item2); 

                if (graph.TryGetValue(edge.Item2, out var vertices_reachable))
                {
                    // Only remainder changes during the recursion; graph stays as built while its
                    // sets are enumerated.
                    foreach (var v in vertices_reachable)
                    {
                        // consume the creation of cycles one at a time
                        traverse_graph((edge.Item2, v), vertices_traversed, visited_vertices);
                    }
                }

                // return to the last good cycle, by popping the last edge off
                vertices_traversed.Pop();
                // Unmarking lets other branches pass through this vertex again, but spent edge
                // counts are not restored.
                visited_vertices.Remove(edge.Item2);
            }
        }

        /// <summary>
        /// Pass back the edge in sorted order
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <returns></returns>
        internal static (T, T) edge_key<T>(T v0, T v1) where T : System.IComparable
        {
            // The smaller value comes first, so both directions give one key. Equal values keep
            // their order.
            return (v0.CompareTo(v1) > 0) ? (v1, v0) : (v0, v1);
        }
    } // end class
} // end namespace
