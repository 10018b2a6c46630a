using System;
using System.Collections.Generic;
using System.Linq;
using EntityOperators;
using devDept.Geometry;
using devDept.Eyeshot.Entities;

// A 4 x 3 grid of vertices, numbered row by row, with each cell cut into two triangles.
const int columns = 4;
const int rows = 3;

var points = new List<Point3D>();
for (int row = 0; row < rows; row++)
{
    for (int column = 0; column < columns; column++)
    {
        points.Add(new Point3D(column, row, 0));
    }
}

var triangles = new List<IndexTriangle>();
for (int row = 0; row + 1 < rows; row++)
{
    for (int column = 0; column + 1 < columns; column++)
    {
        var corner = row * columns + column;
        triangles.Add(new IndexTriangle(corner, corner + 1, corner + columns + 1));
        triangles.Add(new IndexTriangle(corner, corner + columns + 1, corner + columns));
    }
}

var mesh = new Mesh(triangles.ToArray());

// The path runs up the second column of vertices: 1, 5, 9.
GeodesicUtility.FacesOnEitherSideOfPath(mesh, new[] { 1, 5, 9 }, out var forward, out var reverse);
Console.WriteLine($"forward faces: {string.Join(", ", forward)}");
Console.WriteLine($"reverse faces: {string.Join(", ", reverse)}");

// Keep only the points that the forward side uses, renumbered.
var side = forward.Select(mtid => mesh.Triangles[mtid]).ToList();
Filter.FilterOutUnusedVertices(side, points, out var side_triangles, out var side_points);
Console.WriteLine($"forward triangles: {string.Join(" ", side_triangles.Select(t => $"({t.V1},{t.V2},{t.V3})"))}");
Console.WriteLine($"forward points: {string.Join(" ", side_points.Select(p => $"({p.X},{p.Y},{p.Z})"))}");

// Two triangles joined at vertex 3, and a dangling edge.
var edges = new[] { (1, 2), (2, 3), (3, 1), (3, 4), (4, 5), (5, 3), (5, 6) };
foreach (var cycle in GraphAlgo.FindCycles(edges))
{
    Console.WriteLine($"cycle: {string.Join(" -> ", cycle)}");
}
