/*
 * A component that holds a public, Inspector-assigned list of spawn point GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPointList : MonoBehaviour
{
    [SerializeField] public List<GameObject> spawnPoints;
}
