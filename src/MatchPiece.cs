/*
 * Lets the player drag a piece with the mouse onto slots, and locks it in place when the slot's
 * tag matches the piece's tag. A press records the grab offset and the first resting position,
 * plays a pickup sound and starts a shake on the first child. Dragging follows the cursor at the
 * piece's depth. Trigger callbacks keep _foundMatch, _matchPosition and
 * _hoveredOverMatchPlaceholder current while the piece passes over slots, and recolour each slot's
 * MatchBG child. On release the piece uses that state to snap into the slot, or to return home
 * after hovering a wrong slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchPiece : MonoBehaviour
{
    [SerializeField] private AudioSource _AudioSource;
    [SerializeField] private AudioClip _pickupClip;
    [SerializeField] private AudioClip _dropClip;
    /// <summary>
    /// When set, the pickup and drop sounds are both played as segments of this one clip through
    /// PlaySoundFromTo, in place of the separate clips.
    /// </summary>
    [SerializeField] private AudioClip _PickupDropCombined;

    /// <summary>
    /// Offset from the cursor to the piece's screen point at grab time; its z holds the negated
    /// camera depth, so dragging keeps that depth.
    /// </summary>
    private Vector3 _mousePosition;
    private bool _foundMatch;
    private bool _shaking;
    private Vector3 _matchPosition;
    /// <summary>
    /// True while inside any slot, matching or not; read on release to send the piece back home.
    /// </summary>
    private bool _hoveredOverMatchPlaceholder;

    /// <summary>
    /// First child; the shake moves it and the release puts it back in its resting pose.
    /// </summary>
    private GameObject _objText;

    void Start()
    {
        // Setting the combined clip up front means PlaySoundFromTo only has to seek and play.
        if (_PickupDropCombined)
        {
            _AudioSource.clip = _PickupDropCombined;
        }

        _objText = transform.gameObject.transform.GetChild(0).gameObject;
    }

    void OnMouseDown()
    {
        // Once the piece is in its matching slot, presses are ignored.
        if (_foundMatch) return;

        if (!_PickupDropCombined)
        {
            _AudioSource.PlayOneShot(_pickupClip);

        }
        else
        {
            PlaySoundFromTo(2.8f, 3.1f);
        }


        // Input.mousePosition has z 0, so the stored z is minus the piece's camera depth.
        // OnMouseDrag subtracts it again and gets that depth back: depth 10 is stored as -10 and
        // restored to 10, while x and y keep the grab offset.
        _mousePosition = Input.mousePosition - GetMousePos();

        // Vector3.zero marks the home position as unset, so only the first press records it; a
        // release over a wrong slot returns here.
        if (_originalPos == Vector3.zero) _originalPos = transform.position;

        // 0.5 total with a 0.25 decrease point gives a quarter second of full shake, then a
        // quarter second fading out (see shakeGameObjectCOR).
        shakeGameObject(transform.gameObject.transform.GetChild(0).gameObject, 0.5f, 0.25f, false);
    }

    void OnMouseUp()
    {
        print($"Released, match: {_foundMatch}");

        // This stops the shake coroutine part way, so its own restore step never runs. The next
        // lines put the child back in its resting pose by hand and clear the guard, so the next
        // press can shake again.
        StopAllCoroutines();
        _objText.transform.localEulerAngles = new Vector3(90, 0, 0);
        _objText.transform.localPosition = new Vector3(0, 0, 0);
        _shaking = false;

        if (!_PickupDropCombined)
        {
            _AudioSource.PlayOneShot(_dropClip);
        }
        else
        {
            PlaySoundFromTo(0f, 0.3f);
        }

        if (_foundMatch)
        {
            transform.position = _matchPosition;
            // Turns off the collider of every object sharing this piece's tag, this one included,
            // so none can be picked up or trigger again.
            foreach (GameObject objMatchPiece in GameObject.FindGameObjectsWithTag(transform.tag))
            {
                objMatchPiece.GetComponent<Collider>().enabled = false;
            }
        }
        else
        {
            // Released over a non-matching slot the piece goes home; released over open space it
            // stays where it was dropped.
            if (_hoveredOverMatchPlaceholder)
                transform.position = _originalPos;
        }
    }

    void OnMouseDrag()
    {
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition - _mousePosition);
    }

    void OnTriggerEnter(Collider other)
    {
        // Any object with a real tag that is not another piece is treated as a slot.
        if (other.transform.tag != "Untagged" && !other.transform.tag.Contains("MatchPiece"))
        {
            _hoveredOverMatchPlaceholder = true;

            // Stripping the suffixes makes tags XMatchPiece and XMatchSlot both reduce to X, which
            // counts as a match.
            if (transform.tag.Replace("MatchPiece", string.Empty) == other.transform.tag.Replace("MatchSlot", string.Empty))
            {
                _foundMatch = true;
                _matchPosition = other.transform.position;
                other.transform.Find("MatchBG").GetComponent<MeshRenderer>().material.color = new Color(0, 1, 0, 0.1f);
            }
            else
            {
                other.transform.Find("MatchBG").GetComponent<MeshRenderer>().material.color = new Color(1, 0, 0, 0.1f);
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving a slot resets its tint to white and clears both flags, so a release after
        // exiting counts as open space.
        if (other.transform.tag != "Untagged" && !other.transform.tag.Contains("MatchPiece"))
        {
            other.transform.Find("MatchBG").GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.1f);
            _foundMatch = false;
            _hoveredOverMatchPlaceholder = false;
        }
    }

    private void PlaySoundFromTo(float from, float to)
    {
        _AudioSource.time = from;
        _AudioSource.Play();
        // The end is scheduled on the DSP clock, so 2.8 to 3.1 plays 0.3 seconds from the moment
        // of the call.
        _AudioSource.SetScheduledEndTime(AudioSettings.dspTime + (to - from));
    }

    private Vector3 GetMousePos()
    {
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    /// <summary>
    /// Shakes at full strength until counter reaches decreasePoint, then restarts the counter and
    /// fades offset and angle to zero over another decreasePoint seconds before restoring the saved
    /// local pose. With a valid pair the first phase ends at decreasePoint, so the run lasts about
    /// twice decreasePoint.
    /// </summary>
    IEnumerator shakeGameObjectCOR(GameObject objectToShake, float totalShakeDuration, float decreasePoint, bool objectIs2D = false)
    {
        if (decreasePoint >= totalShakeDuration)
        {
            UnityEngine.Debug.LogError("decreasePoint must be less than totalShakeDuration...Exiting");
            yield break;
        }

        Transform objTransform = objectToShake.transform;
        Vector3 defaultPos = objTransform.localPosition;
        Quaternion defaultRot = objTransform.localRotation;

        // Start Shaking:
        float counter = 0;

        while (counter < totalShakeDuration)
        {
            counter += Time.deltaTime;

            float shakeXPos = 0.1f;
            float shakeAngle = 4f;

            // 2D mode keeps the original z and tilts only about the z axis; 3D mode jitters on all
            // axes and tilts about the diagonal (1,1,1).
            if (objectIs2D)
            {
                Vector3 v3 = defaultPos + Random.insideUnitSphere * shakeXPos;
                v3.z = defaultPos.z;
                objTransform.localPosition = v3;
                objTransform.localRotation = defaultRot * Quaternion.AngleAxis(Random.Range(-4f, 4f), new Vector3(0, 0, 1));
            }
            else
            {
                objTransform.localPosition = defaultPos + Random.insideUnitSphere * shakeXPos;
                objTransform.localRotation = defaultRot * Quaternion.AngleAxis(Random.Range(-4f, 4f), new Vector3(1, 1, 1));
            }

            yield return null;

            if (counter >= decreasePoint)
            {
                UnityEngine.Debug.Log("Decreasing shake");

                counter = 0;
                while (counter <= decreasePoint)
                {
                    counter += Time.deltaTime;
                    // The fraction counter/decreasePoint runs from 0 to 1; halfway through, the
                    // offset is 0.05 and the angle range is ±2 degrees.
                    shakeXPos = Mathf.Lerp(0.1f, 0, counter / decreasePoint);
                    shakeAngle = Mathf.Lerp(4f, 0f, counter / decreasePoint);
                    UnityEngine.Debug.Log("Decrease Value: " + shakeXPos.ToString());

                    if (objectIs2D)
                    {
                        Vector3 v3 = defaultPos + Random.insideUnitSphere * shakeXPos;
                        v3.z = defaultPos.z;
                        objTransform.localPosition = v3;
                        objTransform.localRotation = defaultRot * Quaternion.AngleAxis(Random.Range(-shakeAngle, shakeAngle), new Vector3(0, 0, 1));
                    }
                    else
                    {
                        objTransform.localPosition = defaultPos + Random.insideUnitSphere * shakeXPos;
                        objTransform.localRotation = defaultRot * Quaternion.AngleAxis(Random.Range(-shakeAngle, shakeAngle), new Vector3(1, 1, 1));
                    }

                    yield return null;
                }
                break;
            }
        }
        objTransform.localPosition = defaultPos;
        objTransform.localRotation = defaultRot;

        // Clears the guard set in shakeGameObject so a later press can start a new shake.
        _shaking = false;

        UnityEngine.Debug.Log("Done!");
    }

    void shakeGameObject(GameObject objectToShake, float shakeDuration, float decreasePoint, bool objectIs2D = false)
    {
        // Only one shake runs at a time; a press during a shake starts nothing new.
        if (_shaking) { return; }
        _shaking = true;

        StartCoroutine(shakeGameObjectCOR(objectToShake, shakeDuration, decreasePoint, objectIs2D));
    }

    Vector3 _originalPos = Vector3.zero;
}
