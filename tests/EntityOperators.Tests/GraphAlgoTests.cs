/*
 * Checks GraphAlgo's component finders and its cycle finder on the nodes 1 to 5. The order of
 * components is not fixed, so each component is sorted, joined as text, and the texts are sorted
 * before comparing.
 */
using System;
using System.Linq;
using EntityOperators;
using Xunit;

namespace EntityOperators.Tests
{
    public class GraphAlgoTests
    {
        private static readonly int[] nodes = { 1, 2, 3, 4, 5 };

        [Fact]
        public void FindDisjoint_gives_the_connected_components()
        {
            Assert.True(GraphAlgo.FindDisjoint(nodes, new[] { (1, 2), (2, 3), (1, 3) }, out var disjoint));

            Assert.Equal(new[] { "1,2,3", "4", "5" }, disjoint.Select(c => string.Join(",", c.OrderBy(n => n))).OrderBy(c => c));
            // With no nodes, even though an edge is given, the call returns false and disjoint is
            // null.
            Assert.False(GraphAlgo.FindDisjoint(new int[0], new[] { (1, 2) }, out disjoint));
            Assert.Null(disjoint);
        }

        [Fact]
        public void FindComponents_keys_each_component_by_its_root()
        {
            // The components are {1,2,3} and {4,5}. Each cluster's key is its own parent in
            // node_to_parent and is a member of its cluster.
            Assert.True(GraphAlgo.FindComponents(nodes, new[] { (1, 2), (3, 2), (4, 5) }, out var node_to_parent, out var clusters));

            Assert.Equal(2, clusters.Count);
            foreach (var cluster in clusters)
            {
                Assert.Equal(cluster.Key, node_to_parent[cluster.Key]);
                Assert.Contains(cluster.Key, cluster.Value);
            }
            Assert.Equal(new[] { "1,2,3", "4,5" }, clusters.Values.Select(c => string.Join(",", c.OrderBy(n => n))).OrderBy(c => c));

            Assert.False(GraphAlgo.FindComponents(nodes, null, out _, out clusters));
            Assert.Null(clusters);
        }

        [Fact]
        public void FindConnected_gives_the_component_of_the_start()
        {
            // (5, 4) is given reversed, yet 5 is reached from 4, so edges work both ways. The
            // result lists the start first.
            Assert.True(GraphAlgo.FindConnected(4, nodes, new[] { (1, 2), (2, 3), (5, 4) }, out var connected));
            Assert.Equal(new[] { 4, 5 }, connected);

            Assert.False(GraphAlgo.FindConnected(9, nodes, new[] { (1, 2) }, out connected));
            Assert.Null(connected);
        }

        [Fact]
        public void FindCycles_finds_the_cycle_and_drops_self_loops()
        {
            // The self-loop (2, 2) yields no cycle. The one cycle is listed closed, from 1 back to
            // 1, as 1, 3, 2, 1.
            var cycles = GraphAlgo.FindCycles(new[] { (1, 2), (2, 3), (3, 1), (2, 2) });

            Assert.Equal(new[] { new[] { 1, 3, 2, 1 } }, cycles);
            Assert.Throws<ArgumentNullException>(() => GraphAlgo.FindCycles<int>(null));
        }
    }
}
