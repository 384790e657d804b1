using UnityEngine;

public class PathMarker : MonoBehaviour
{

}
