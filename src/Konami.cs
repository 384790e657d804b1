/*
 * Watches key presses for the sequence up, up, down, down, left, right, left, right, B, A and
 * prints a message when it completes. `step` counts matched keys, and a wrong key resets it to 0.
 */
using UnityEngine;

public class Konami : MonoBehaviour
{
    private int step;

    void Update()
    {
        // Only frames with a new key press can advance or reset the count.
        if (Input.anyKeyDown)
        {
            switch (step)
            {
                case 0:
                    if (Input.GetKeyDown(KeyCode.UpArrow)) step++;
                    break;

                case 1:
                    // A reset does not re-check the key that caused it: for up, up, up, the third
                    // press resets to 0 and does not count as a new first up.
                    if (Input.GetKeyDown(KeyCode.UpArrow)) step++;
                    else step = 0;
                    break;

                case 2:
                    if (Input.GetKeyDown(KeyCode.DownArrow)) step++;
                    else step = 0;
                    break;

                case 3:
                    if (Input.GetKeyDown(KeyCode.DownArrow)) step++;
                    else step = 0;
                    break;

                case 4:
                    if (Input.GetKeyDown(KeyCode.LeftArrow)) step++;
                    else step = 0;
                    break;

                case 5:
                    if (Input.GetKeyDown(KeyCode.RightArrow)) step++;
                    else step = 0;
                    break;

                case 6:
                    if (Input.GetKeyDown(KeyCode.LeftArrow)) step++;
                    else step = 0;
                    break;

                case 7:
                    if (Input.GetKeyDown(KeyCode.RightArrow)) step++;
                    else step = 0;
                    break;

                case 8:
                    if (Input.GetKeyDown(KeyCode.B)) step++;
                    else step = 0;
                    break;

                case 9:
                    // `step` stays at 9 after a match, so each further A prints again, and any
                    // other key restarts the sequence.
                    if (Input.GetKeyDown(KeyCode.A))
                    {
                        print("KONAMI");
                    }
                    else step = 0;
                    break;
            }
        }
    }

}
