/*
 * Pairs a taxiway name with its ordered points and the taxiways it may join; TaxiwayManager looks
 * segments up by that name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Declaration order fixes each value's int, which TaxiwayClicked casts from.
/// </summary>
public enum Taxiway
{
    Terminal,
    Alpha,
    Papa,
    Quebec,
    RwyVictor7,
    Victor7,
    RwyVictor25,
    Victor25,
    RwyJuliet7,
    Juliet7,
    RwyJuliet25,
    Juliet25,
    A_Entrance,
    A1_Exit,
}
public class TaxiwaySegment : MonoBehaviour
{
    public Taxiway segment;
    public List<TaxiPoint> pathPoints = new List<TaxiPoint>();
    public List<Taxiway> segNeighbors = new List<Taxiway>();
}
