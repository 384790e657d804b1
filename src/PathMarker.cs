using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PathMarker : MonoBehaviour
{

}
