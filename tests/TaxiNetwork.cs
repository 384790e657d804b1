using System.Collections.Generic;
using UnityEngine;
using static Kit;

/// <summary>
/// A taxi level's taxiways as its scene holds them: taxi points joined both ways, the segments of
/// each taxiway, and a TaxiwayManager that hears the selected aircraft and starts the taxi once the
/// route reaches the terminal.
/// </summary>
public class TaxiNetwork
{
    public readonly Dictionary<string, TaxiPoint> Points = new Dictionary<string, TaxiPoint>();
    public TaxiwayManager Manager;
    readonly GameObject root = Node("Taxiways");
    readonly List<TaxiwaySegment> segments = new List<TaxiwaySegment>();
    readonly Vector3 origin;

    public TaxiNetwork(Vector3 origin) { this.origin = origin; }

    public TaxiPoint Point(string name, Taxiway taxiway, float x, float z, bool cross = false)
    {
        var point = Add<TaxiPoint>(Node(name, root.transform), ("waypointID", name), ("taxiway", taxiway), ("runwayCross", cross));
        point.transform.position = origin + new Vector3(x, 0, z);
        return Points[name] = point;
    }

    /// <summary>A taxiway through the points in order, bordering the taxiways given.</summary>
    public void Segment(Taxiway taxiway, Taxiway[] borders, params TaxiPoint[] points)
    {
        segments.Add(Add<TaxiwaySegment>(Node(taxiway.ToString(), root.transform), ("segment", taxiway),
            ("pathPoints", new List<TaxiPoint>(points)), ("segNeighbors", new List<Taxiway>(borders))));
        for (int i = 1; i < points.Length; i++) Join(points[i - 1].name, points[i].name);
    }

    public void Join(string a, string b)
    {
        Points[a].neighbors.Add(Points[b]);
        Points[b].neighbors.Add(Points[a]);
    }

    public TaxiwayManager Build(MainScene main)
    {
        var beginTaxi = Asset<IntEventChannel>("BeginTaxi");
        Manager = Add<TaxiwayManager>(root, ("allSegments", segments), ("taxiwayAdded", main.Channels.TaxiwayAdded),
            ("beginTaxiEvent", beginTaxi), ("ErrorText", main.Channels.TaxiError));
        Listen(root, main.Channels.AircraftSelected, Manager.PlaneSelected);
        Listen(root, beginTaxi, _ => Manager.BeginTaxi());
        return Manager;
    }
}
