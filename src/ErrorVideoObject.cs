/*
 * On each enable, points the attached VideoPlayer at videoFile inside the streaming assets folder.
 */
using UnityEngine;
using UnityEngine.Video;

public class ErrorVideoObject : MonoBehaviour
{

	public string videoFile;

	public void OnEnable() {
		VideoPlayer vp = GetComponent<VideoPlayer>();
		vp.url = "https://videolab.example/Videos/" + videoFile;

		// For local use
		vp.url = Application.streamingAssetsPath + "/" + videoFile;
	}
}
