/*
 * Keeps one persistent overlay camera object and sets it up for a given canvas. The static
 * instance getter finds an existing component or creates a new GameObject carrying one, then
 * activates it, while Awake keeps the first instance and destroys any duplicate.
 * GetCameraForOvrelay returns a disabled orthographic camera placed 100 units in front of the root
 * canvas's position. The camera component is fetched or added lazily on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    [ExecuteInEditMode]
    public class UIParticleOverlayCamera : MonoBehaviour
    {
        private Camera m_Camera;

        private static UIParticleOverlayCamera s_Instance;
        public static UIParticleOverlayCamera instance
        {
            get
            {
                // ReferenceEquals skips Unity's destroyed-object check, so a stale instance is
                // caught only because OnDestroy clears the field.
                if (object.ReferenceEquals(s_Instance, null))
                {
                    s_Instance = FindObjectOfType<UIParticleOverlayCamera>() ??
                        new GameObject(typeof(UIParticleOverlayCamera).Name, typeof(UIParticleOverlayCamera)).GetComponent<UIParticleOverlayCamera>();
                    s_Instance.gameObject.SetActive(true);
                    s_Instance.enabled = true;
                }
                return s_Instance;
            }
        }

        public static Camera GetCameraForOvrelay(Canvas canvas)
        {
            var i = instance;
            var canvasRectTransform = canvas.rootCanvas.transform as RectTransform;
            var dstCamera = i.cameraForOvrelay;
            var dstTransform = i.transform;

            // The camera is returned disabled, so it does not render each frame by itself.
            dstCamera.enabled = false;
            var pos = canvasRectTransform.localPosition;
            dstCamera.orthographic = true;
            // Example: a root canvas at (960, 540, 0) gives size 960 and a camera at (960, 540,
            // -100).
            dstCamera.orthographicSize = Mathf.Max(pos.x, pos.y);
            dstCamera.nearClipPlane = 0.3f;
            dstCamera.farClipPlane = 1000;

            pos.z -= 100;
            dstTransform.localPosition = pos;

            return dstCamera;
        }

        private Camera cameraForOvrelay
        {
            get
            {
                if (m_Camera)
                    return m_Camera;

                m_Camera = GetComponent<Camera>();
                if (m_Camera)
                    return m_Camera;

                return m_Camera = gameObject.AddComponent<Camera>();
            }
        }

        private void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = GetComponent<UIParticleOverlayCamera>();
            }
            else if (s_Instance != this)
            {
                // A duplicate disables itself and destroys its whole GameObject before it touches
                // any camera.
                enabled = false;
                Destroy(gameObject);
                return;
            }

            cameraForOvrelay.enabled = false;

            // ExecuteInEditMode also runs Awake in the editor, where DontDestroyOnLoad only works
            // in play mode.
            if (Application.isPlaying)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }
    }
}
