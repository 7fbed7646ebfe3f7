/*
 * Captures the board for sharing. It shows a wait indicator, sets the watermark, enables the
 * sharing objects and points the sharing camera at a render texture, then waits two frames before
 * reading the camera's pixels into a texture. When a texture is present, it writes it as a PNG to
 * the temporary cache, opens the native share sheet and logs the share. It must be run as a
 * coroutine.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;

public class SharingController : MonoBehaviour
{
    [Header("Scene Elements")]
    public Camera SharingCamera;
    [SerializeField] private GameObject _sharingParent;
    [SerializeField] private GameObject _watermark;

    [Header("Render textures")]
    [SerializeField] private RenderTexture _renderTexture_HD;

    /// <summary>
    /// The cast avoids integer division, so 1080×1920 gives 0.5625.
    /// </summary>
    public float RenderTextureRatio => (float)_renderTexture_HD.width/_renderTexture_HD.height; 

    /// <summary>
    /// globalControllers must carry a PleaseWaitUIController. Only HD quality is handled, and any
    /// other value throws.
    /// </summary>
    public IEnumerator DoTakeScreenshotAndShare(GameObject globalControllers, SharingQualityEnum quality, bool withWatermark, string subject, string text)
    {
        PleaseWaitUIController pleaseWaitUIController = globalControllers.GetComponent<PleaseWaitUIController>();
        {
            pleaseWaitUIController.Show();
        }

        {
            _watermark.SetActive(withWatermark);
        }
        {
            _sharingParent.SetActive(true);
        }

        Texture2D screenshot = null;

        switch (quality)
        {
            case SharingQualityEnum.HD:
            {
                if (SystemInfo.SupportsRenderTextureFormat(_renderTexture_HD.format))
                {
                    SharingCamera.targetTexture = _renderTexture_HD;
                }
                else
                {
                    // When the device does not support the HD format, the camera has no target
                    // texture and renders to the screen.
                    SharingCamera.targetTexture = null;
                }

                break;
            }

            default:
                SharingCamera.targetTexture = null;
                throw new System.Exception("(SharingController) Unknown quality : " + quality);
        }

        // Two end-of-frame waits let the camera render at least one full frame after the objects
        // and target change.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if(SharingCamera.activeTexture != null)
        {
            try
            {
                // The active render texture is saved so ReadPixels reads from the camera's
                // texture, and it is restored afterwards.
                RenderTexture tempRT = RenderTexture.active;
        
                RenderTexture.active = SharingCamera.activeTexture;
                // RGB24 drops alpha. The camera's pixelRect is copied to (0, 0), and Apply(false)
                // uploads the pixels without building mipmaps.
                screenshot = new Texture2D(SharingCamera.pixelWidth, SharingCamera.pixelHeight, TextureFormat.RGB24, false);
                screenshot.ReadPixels(SharingCamera.pixelRect, 0, 0);
                screenshot.Apply(false);
        
                RenderTexture.active = tempRT;
            }
            catch (System.Exception e)
            {
                DebugHelper.LogError("(SharingController) Error creating Render Texture: " + e.Message);
            }
            finally
            {
                Destroy(screenshot);
            }
        }
        else
        {
            Debug.LogWarning("(SharingController) ScreenshotCamera.activeTexture is null");
        }
        
        if (screenshot != null)
        {
            // A fixed file name, so each share overwrites the previous image.
            string filePath = Path.Combine(Application.temporaryCachePath, "sharing-img.png");
            File.WriteAllBytes(filePath, screenshot.EncodeToPNG());
            Destroy(screenshot);
            new NativeShare()
                .AddFile(filePath)
                .SetSubject(subject).SetText(text)
                .Share();
                
            // SocialNetwork.None is passed, so no network is named in the event.
            AnalyticsManager.LogSocialShareEvent(subject, SocialNetwork.None);
            
            AnalyticsManager.SetUserProperty("has_shared", true);
        }
        else
        {
            Debug.LogWarning("(SharingController) screenshot is null, file not saved");
        }

        {
            pleaseWaitUIController.Hide();
        }

        {
            _sharingParent.SetActive(false);
        }
    }
}
