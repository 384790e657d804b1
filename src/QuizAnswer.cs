using UnityEngine;
using UnityEngine.UI;

public class QuizAnswer : MonoBehaviour
{
    public int index;


    // Start is called before the first frame update
    void Start()
    {
    }
}
