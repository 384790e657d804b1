using UnityEngine;

/// <summary>
/// Has no fields and empty Start and Update. Attaching it adds only a component of this type.
/// </summary>
public class ATCTrafficPattern : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
