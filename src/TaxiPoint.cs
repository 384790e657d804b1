/*
 * A node of the taxi graph that links to its neighbors and records its taxiway. In edit mode and
 * play it draws a yellow sphere, plus a cyan line to each non-null neighbor.
 */
using UnityEngine;
using System.Collections.Generic;
[ExecuteInEditMode]

public class TaxiPoint : MonoBehaviour
{
    public string waypointID;
    public List<TaxiPoint> neighbors = new List<TaxiPoint>();
    public bool runwayCross;
    public Taxiway taxiway;
    public AudioClip crossClip;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.3f);

        Gizmos.color = Color.cyan;
        foreach (var item in neighbors)
        {
            if(item != null)
            {
                Gizmos.DrawLine(transform.position, item.transform.position);
            }
            
        }
    }
}
