/*
 * An empty persistent singleton whose object survives scene loads as the only instance.
 */
using UnityEngine;

public class Systems : PersistentSingleton<Systems>
{
}
