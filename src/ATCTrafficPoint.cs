/*
 * Tags a scene object as a traffic point of a given TPType.
 */
using UnityEngine;

public class ATCTrafficPoint : MonoBehaviour
{
    public TPType pointType;
}
