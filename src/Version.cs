/*
 * Component holding public and development version strings set in the Inspector.
 */
using UnityEngine;

public class Version : MonoBehaviour
{
    public string pubVersion;
    public string devVersion;

}
