/*
 * Each frame, stretches a RectTransform over the viewport rect of the active camera by setting its
 * anchors and zeroing its offsets. Example: a viewport of x 0.5, width 0.5 gives anchors from 0.5
 * to 1 on x, the right half. ActiveCamUpdated switches to LevelManager's camera only when that
 * instance exists.
 */
using UnityEngine;


public class CanvasSetActiveCam : MonoBehaviour
{
    [SerializeField] private RectTransform me;
    public Camera activeCam;

    private void Awake() {
        activeCam = Camera.main;
    }

    void Update()
    {
        var rect = activeCam.rect;
        me.anchorMin = new Vector2(rect.x, rect.y);
        me.anchorMax = new Vector2(rect.x + rect.width, rect.y + rect.height);
        me.offsetMin = Vector2.zero;
        me.offsetMax = Vector2.zero;
    }

    public void ActiveCamUpdated() {
        if(LevelManager.Instance != null)
        {
            activeCam = LevelManager.Instance.activeCamera;
            var rect = LevelManager.Instance.activeCamera.rect;
            me.anchorMin = new Vector2(rect.x, rect.y);
            me.anchorMax = new Vector2(rect.x + rect.width, rect.y + rect.height);
            me.offsetMin = Vector2.zero;
            me.offsetMax = Vector2.zero;
        }
    }
}
