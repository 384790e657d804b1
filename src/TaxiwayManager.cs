/*
 * Builds a taxi route for the selected aircraft, either taxiway by taxiway as the player clicks
 * them or all at once with an A* search over TaxiPoint neighbor links. Segments in allSegments are
 * indexed by their Taxiway value at Awake, and PlaneSelected must run before any route is built,
 * since it sets the aircraft and the target ramp point. Clicked taxiways are appended to path when
 * they connect to the last one added, and BeginTaxi hands the path to the aircraft and then clears
 * it. Errors go out on the ErrorText channel, which each AddToPath call first resets with an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaxiwayManager : MonoBehaviour
{
    [SerializeField] private IntEventChannel taxiwayAdded;
    [SerializeField] private IntEventChannel beginTaxiEvent;
    [SerializeField] private StringEventChannel ErrorText;
    public List<TaxiwaySegment> allSegments = new List<TaxiwaySegment>();
    /// <summary>
    /// Filled once in Awake from allSegments; when two segments share a Taxiway value, only the
    /// first one listed is kept.
    /// </summary>
    public Dictionary<Taxiway, TaxiwaySegment> segmentLookup = new Dictionary<Taxiway, TaxiwaySegment>();

    /// <summary>
    /// Route under construction, from start to end; AddToPath appends to it, and BeginTaxi or
    /// ResetPath empty it.
    /// </summary>
    public List<TaxiPoint> path = new List<TaxiPoint>();
    private AircraftPlayer selAcft;
    /// <summary>
    /// Goal point of the route, set by PlaneSelected to the first point of the Terminal segment.
    /// </summary>
    public TaxiPoint acftTarget;
    /// <summary>
    /// Taxiway most recently appended; a later taxiway must list it in its segNeighbors to connect.
    /// </summary>
    public Taxiway lastAddedTaxi;
    private void Awake()
    {
        foreach (var seg in allSegments)
        {
            if (!segmentLookup.ContainsKey(seg.segment))
                segmentLookup[seg.segment] = seg;
        }
    }

    /// <summary>
    /// Returns false without touching path when the taxiway has no segment, no aircraft is
    /// selected, the first segment starts more than 10 units away, or the taxiway does not neighbor
    /// the last one added.
    /// </summary>
    public bool AddToPath(Taxiway taxiway)
    {
        ErrorText.Invoke("");

        if (!segmentLookup.TryGetValue(taxiway, out var segment))
        {
            print("No seg for " + taxiway.ToString());
            return false;
        }

        if (selAcft == null)
        {
            print("No aircraft selected");
            return false;
        }

        print("Found seg for " + taxiway.ToString());

        var newPathPoints = segment.pathPoints;
        var segmentNeighbors = segment.segNeighbors;

        // First taxiway: orient the segment so its end nearer the aircraft comes first. Example:
        // the first point is 50 units away and the last is 3, so the list is reversed and the
        // route starts 3 units away, inside the 10-unit limit.
        if (path.Count == 0)
        {
            if (Vector3.Distance(selAcft.transform.position, newPathPoints[0].transform.position) >
                Vector3.Distance(selAcft.transform.position, newPathPoints[newPathPoints.Count - 1].transform.position))
            {
                newPathPoints.Reverse();
            }

            if (Vector3.Distance(selAcft.transform.position, newPathPoints[0].transform.position) > 10f)
            {
                ErrorText.Invoke("NOT NEAR TAXIWAY");
                return false;
            }

            foreach (var pt in newPathPoints)
            {
                path.Add(pt);
            }

            lastAddedTaxi = taxiway;
            return true;
        }
        else
        {
            // Connection is judged only by the new segment's segNeighbors list, not by the
            // previous segment's list.
            if (segmentNeighbors.Contains(lastAddedTaxi))
            {
                bool foundIntersection = false;
                for (int j = 0; j < path.Count; j++)
                {
                    var curr = path[j];
                    //Find point inside path that shares common point with new path points
                    for (int i = 0; i < newPathPoints.Count; i++)
                    {
                        var pathCheck = newPathPoints[i];
                        // Looks for a path point on the last added taxiway whose neighbor links
                        // reach point i of the new segment; i tells where on the new taxiway the
                        // junction lies.
                        if (curr.neighbors.Contains(pathCheck) && curr.taxiway == lastAddedTaxi)
                        {
                            //New taxiway will have intersection point near the beginning
                            // so we're good to go and don't have to regenerate the path.
                            if (i != 0)
                            {

                                //Intersection is at the end of the new taxiway, so reverse the path
                                if (i == newPathPoints.Count - 1)
                                {
                                    newPathPoints.Reverse();

                                }
                                //if the intersection is between the two points, we have to regenerate the path with A*
                                else if (i > 0)
                                {
                                    // Junction mid-segment: the new points are replaced by an A*
                                    // route from the junction point to acftTarget.
                                    newPathPoints = TryAStar(pathCheck, acftTarget);
                                }
                            }


                            if (newPathPoints != null)
                            {
                                foundIntersection = true;
                                break;
                            }

                        }

                    }
                    // Everything after index j is dropped before appending. Example: with a
                    // 6-point path and the junction at j = 2, points 0 to 2 are kept and the three
                    // at indices 3 to 5 are removed.
                    if (foundIntersection)
                    {
                        //remove stuff after the point of intersection. 
                        //This preserves the entirety of what has been added before the new taxiway 
                        if (j + 1 < path.Count)
                            path.RemoveRange(j + 1, path.Count - (j + 1));

                        foreach (var pt in newPathPoints)
                        {
                            path.Add(pt);
                        }
                        lastAddedTaxi = taxiway;
                        foundIntersection = false;
                        //this means we have found a new point of intersection, so break.
                        break;
                    }

                }

                // Returns true once the neighbor check passes, even when no junction point was
                // found and path stayed the same.
                return true;
            }
            else
            {
                ErrorText.Invoke("Taxiways " + lastAddedTaxi.ToString() + " and " + taxiway.ToString() + " do not connect");
                return false;
            }


        }


    }


    /// <summary>
    /// Button entry point: the int is cast to Taxiway, so it must match the enum's order. After a
    /// successful add, beginTaxiEvent fires with 1 once the path contains acftTarget.
    /// </summary>
    public void TaxiwayClicked(int index)
    {
       if(AddToPath((Taxiway)index)) 
        {
            taxiwayAdded.Invoke(index);
            if (path.Contains(acftTarget))
                beginTaxiEvent.Invoke(1);
        }
    }

    /// <summary>
    /// Skips clicking: searches from the aircraft's nearest taxi point to acftTarget and, if a
    /// route is found, replaces path and sends it straight to the aircraft.
    /// </summary>
    public void CalculateTaxi()
    {
        if(selAcft != null)
        {
            var newPath = TryAStar(selAcft.GetClosestTaxiPoint(), acftTarget);
            if(newPath != null)
            {
                path = newPath;
                BeginTaxi();
            }
            else
                ErrorText.Invoke("NO PATH FOUND");
        }
    }
    public void BeginTaxi()
    {
        if(selAcft != null)
        {
            // Sent by name, so an ATC aircraft's AircraftATC beside its AircraftPlayer gets the route too.
            selAcft.SendMessage("BeginTaxi", path);
            path.Clear();
        }
    }
    /// <summary>
    /// Clears only the points. lastAddedTaxi keeps its value, but because the path is empty, the
    /// next click goes through the first-taxiway branch.
    /// </summary>
    public void ResetPath()
    {
        path.Clear();
    }
    /// <summary>
    /// Ignores null. A plane without an AircraftPlayer leaves no aircraft selected, and acftTarget
    /// changes only when the Terminal segment is registered.
    /// </summary>
    public void PlaneSelected(GameObject plane)
    {
        if(plane == null)
        {
            return;
        }
        selAcft = plane.GetComponent<AircraftPlayer>();
        if (selAcft != null && segmentLookup.TryGetValue(Taxiway.Terminal, out var parRamp))
        {
            acftTarget = parRamp.pathPoints[0];
        }
        
    }


    /// <summary>
    /// A* over TaxiPoint neighbor links, using straight-line distance as both the step cost and the
    /// heuristic. Nodes are matched to the goal and to the closed set by GameObject name, so points
    /// need distinct names. Returns null when the open set empties or after 500 iterations.
    /// </summary>
    public List<TaxiPoint> TryAStar(TaxiPoint curr, TaxiPoint tgt)
    {
        aStarNode start = new aStarNode()
        {
            ptName = curr.name,
            pos = curr.transform.position,
            me = curr, neighbors = curr.neighbors, parent = null
        };
        aStarNode end = new aStarNode()
            { ptName = tgt.name, pos = tgt.transform.position, me = tgt, neighbors = tgt.neighbors };
        List<aStarNode> openSet = new List<aStarNode> { start };
        HashSet<aStarNode> closedSet = new HashSet<aStarNode>();
        start.gCost = 0;
        start.hCost = Vector3.Distance(start.pos, end.pos);
        int iterCount = 0;
        while (openSet.Count > 0 && iterCount < 500)
        {
            iterCount++;
            // The lowest fCost is found by sorting the whole open set on each pass; on ties,
            // OrderBy keeps list order, so the earliest added node wins.
            var curNode = openSet.OrderBy(n => n.fCost).First();
            if (curNode.ptName == end.ptName)
            {
                return ReconstructPath(curNode);
            }

            openSet.Remove(curNode);
            closedSet.Add(curNode);

            foreach (var neighbor in curNode.neighbors)
            {
                bool alreadyVisited = false;
                foreach (var n in closedSet)
                {
                    if (n.ptName == neighbor.name)
                    {
                        alreadyVisited = true;
                        break;
                    }
                }

                if (alreadyVisited)
                    continue;


                var neighborNode = new aStarNode()
                {
                    ptName = neighbor.name, pos = neighbor.transform.position, me = neighbor,
                    neighbors = neighbor.neighbors
                };
                // Cost so far plus the straight-line hop; for example, a gCost of 12 plus a 5-unit
                // hop gives 17.
                float tentativeG = curNode.gCost + Vector3.Distance(curNode.pos, neighborNode.pos);
                bool better = false;
                if (!openSet.Contains(neighborNode))
                    better = true;
                else if (tentativeG < neighborNode.gCost)
                    better = true;
                if (better)
                {
                    neighborNode.parent = curNode;
                    neighborNode.gCost = tentativeG;
                    neighborNode.hCost = Vector3.Distance(neighborNode.pos, end.pos);
                    if (!openSet.Contains(neighborNode))
                        openSet.Add(neighborNode);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Follows parent links back from the goal, collecting at most 30 points, then reverses them so
    /// the list runs from start to goal.
    /// </summary>
    List<TaxiPoint> ReconstructPath(aStarNode end)
    {
        var path = new List<TaxiPoint>();
        var node = end;
        int count = 0;
        while (node != null && count < 30)
        {
            path.Add(node.me);
            if (node.parent == null)
                break;
            node = node.parent; 
            count++;
            if(count == 30)
                print("WE MAXED AT 30");

        }
        
        path.Reverse();
        return path;
    }
}
