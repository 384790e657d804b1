/*
 * Search record wrapping a TaxiPoint, holding its cost so far, its distance estimate and its
 * parent link.
 */
using System.Collections.Generic;
using UnityEngine;

public class aStarNode
{
    public string ptName;
    public Vector3 pos;
    public TaxiPoint me;
    public List<TaxiPoint> neighbors;
    public float gCost, hCost;
    public aStarNode parent;
    public float fCost => gCost + hCost;
}
