/*
 * Picks a random wind direction from runways 9, 18, 27 and 36, skipping the runway currently set
 * in `RunwayObjectManager`, and stores it as `correctRunway`. It publishes the chosen index on the
 * quiz channel, then turns the wind arrow, wind sock, cloth wind force and wind lines, and sets
 * the heading text to match. `Start` sets `correctRunway` to 1 and hides the wind lines until
 * `SetWind` runs.
 */
using UnityEngine;
using TMPro;

public class Level2bManager : Singleton<Level2bManager>
{
    public GameObject windDirParent;
    public GameObject windDirArrow;
    public GameObject windSock;
    public Cloth sock;
    public GameObject windLines;
    public TMP_Text windDirText;
    public int correctRunway;

    [SerializeField]
    private IntEventChannel quizChannel;
   
    void Start()
    {
        correctRunway = 1;
        windLines.SetActive(false);
    }

    public void SetWind()
    {
        //SET WIND to one of first 4
        windDirParent.SetActive(true);
        // A new default-seeded `Random` is made on each call.
        System.Random rnd = new System.Random();
        int[] runwayIds = { 9, 18, 27, 36 };
        int idx = rnd.Next(0,4);
        int idRunway = runwayIds[idx];

        // The pick is redrawn until it differs from the current runway; if the current runway is
        // not one of the four ids, the first pick stands.
        while (RunwayObjectManager.Instance.CurrRunway == idRunway)
        {
            idx = rnd.Next(0, 4);
            idRunway = runwayIds[idx];
        }

        correctRunway = idRunway;
        // The quiz gets the index, not the runway id: runway 27 sends 2.
        quizChannel.Invoke(idx);

        if (correctRunway == 9)
        {
            windDirArrow.transform.localRotation = Quaternion.Euler(90, 180, 0);
            // Each branch turns the cloth off, rotates the sock and sets its force, then turns it
            // back on; the branches differ only in angles, force direction and label.
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 90, 10);
            sock.externalAcceleration = new Vector3(-100, 0, 0);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 270, 0);
            windLines.SetActive(true);
            windDirText.text = "90°";
        }
        else if (correctRunway == 18)
        {
            windDirArrow.transform.localRotation = Quaternion.Euler(90, 270, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 180, 0);
            sock.externalAcceleration = new Vector3(0, 0, 100);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 0, 0);
            windLines.SetActive(true);
            windDirText.text = "180°";
        }
        else if (correctRunway == 27)
        {
            windDirArrow.transform.localRotation = Quaternion.Euler(90, 0, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 270, 0);
            sock.externalAcceleration = new Vector3(100, 0, 0);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 90, 0);
            windLines.SetActive(true);
            windDirText.text = "270°";
        }
        else if (correctRunway == 36)
        {
            windDirArrow.transform.localRotation = Quaternion.Euler(90, 90, 0);
            sock.enabled = false;
            windSock.transform.eulerAngles = new Vector3(0, 0, 0);
            sock.externalAcceleration = new Vector3(0, 0, -100);
            sock.enabled = true;
            windLines.transform.rotation = Quaternion.Euler(0, 180, 0);
            windLines.SetActive(true);
            windDirText.text = "360°";
        }
    }
}
