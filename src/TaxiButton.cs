/*
 * A component that carries a public Taxiway reference on a button object.
 */
using UnityEngine;

public class TaxiButton : MonoBehaviour
{
    public Taxiway taxiway;
}
