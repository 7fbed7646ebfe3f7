/*
 * Owns the orthographic board camera. DoWaitInitGame centres the board on the origin, sets pan
 * bounds to its half-size, fits the orthographic size to the board plus margins, derives the zoom
 * limits from that fit and plays the intro zoom. AdjustCameraForPanels then enlarges the view and
 * its widest zoom limit, and shifts the view so the board clears the UI panels. Drag and pinch
 * input go through PanCamera, RepanCameraInsideBounds and ZoomCamera, which tween against those
 * bounds and limits.
 * _initialCameraOrthoSize and _initialCameraPosition form a rest pose that later steps overwrite,
 * while _cameraPositionWithoutOffset keeps the pose from before the panel shift, which the
 * bonus-rush and end-of-game moves return to.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameViewController : MonoBehaviour
{
    [SerializeField] private Transform _gameZone = null;
    [SerializeField] private Camera _camera = null;
    [SerializeField] private GameZoneBackgroundController _gameZoneBackgroundController = null;
    [SerializeField] private Canvas _uiCanvas = null;

    /// <summary>
    /// Both limits are orthographic sizes, so _minZoom is the closest view allowed and _maxZoom the
    /// widest; they are set in DoWaitInitGame, and _maxZoom again in AdjustCameraForPanels.
    /// </summary>
    private float _minZoom;
    private float _maxZoom;
    /// <summary>
    /// Allowed camera centre range as (min, max) per axis, equal to the board's half-size around
    /// the origin.
    /// </summary>
    private Vector2 _cameraBoundsX;
    private Vector2 _cameraBoundsY;
    /// <summary>
    /// Starts as the scene's size, then is replaced by the fitted size in DoWaitInitGame and again
    /// in AdjustCameraForPanels.
    /// </summary>
    private float _initialCameraOrthoSize;
    /// <summary>
    /// Captured once in Awake and never changed, so later scaling of the safe-area size is relative
    /// to the scene's original camera.
    /// </summary>
    private float _referenceCameraOrthoSize;
    private Vector2 _referenceScreenSizeInWorldUnit;
    private Vector3 _initialCameraPosition;
    /// <summary>
    /// Rest position before AdjustCameraForPanels adds its vertical shift, so moving here undoes
    /// the panel offset.
    /// </summary>
    private Vector3 _cameraPositionWithoutOffset;
    /// <summary>
    /// Set while a DoWaitMoveCamera move runs and cleared only when that move tween completes.
    /// </summary>
    private bool _isMovingCamera;
    private Vector2 _patchworkSize;

    private void Awake()
    {
        _initialCameraOrthoSize = _camera.orthographicSize;
        _initialCameraPosition = _camera.transform.position;

        _referenceCameraOrthoSize = _initialCameraOrthoSize;
        // Difference of two world points gives the safe area's width and height in world units at
        // the scene's orthographic size.
        _referenceScreenSizeInWorldUnit = _camera.ScreenToWorldPoint(new Vector3(Screen.safeArea.width, Screen.safeArea.height)) - _camera.ScreenToWorldPoint(Vector3.zero);
    }

    // ## Return true on out of bounds
    public bool PanCamera(Vector3 newPosition, Vector3 lastPosition)
    {
        // Above 1 when zoomed in, for example 10 / 5 = 2, which halves the pan distance so the
        // board tracks the finger at any zoom.
        float scaleRatio = _initialCameraOrthoSize / _camera.orthographicSize;

        // Last minus new makes the camera move against the drag, so the board follows the finger;
        // the result is a fraction of the screen.
        Vector3 move = _camera.ScreenToViewportPoint(lastPosition - newPosition);
        Vector3 moveAdjusted = move * ScriptableObjectsManager.Settings.CameraPanSpeed / scaleRatio;

        bool outOfBounds = false;
        float outOfBoundsOffset = 0;
        // Bounds are tested with the unresisted move; when both axes overshoot, the Y overshoot is
        // the one kept for the resistance.
        Vector2 destination = _camera.transform.position + moveAdjusted;
        if (destination.x <= _cameraBoundsX.x)
        {
            outOfBounds = true;
            outOfBoundsOffset = _cameraBoundsX.x - destination.x;
        }
        else if (destination.x >= _cameraBoundsX.y)
        {
            outOfBounds = true;
            outOfBoundsOffset = destination.x - _cameraBoundsX.y;
        }

        if (destination.y <= _cameraBoundsY.x)
        {
            outOfBounds = true;
            outOfBoundsOffset = _cameraBoundsY.x - destination.y;
        }
        else if (destination.y >= _cameraBoundsY.y)
        {
            outOfBounds = true;
            outOfBoundsOffset = destination.y - _cameraBoundsY.y;
        }

        if (outOfBounds)
        {
            // Resistance grows with overshoot: overshoot 2 and resist 0.5 give factor 2, so the
            // step is halved.
            float outOfBoundsFactor = 1 + outOfBoundsOffset * ScriptableObjectsManager.Settings.CameraOutOfBoundsPanResist;
            moveAdjusted /= outOfBoundsFactor;
        }

        // Blendable moves add together, so drag events arriving faster than the tween duration
        // stack instead of cancelling each other.
        _camera.transform.DOBlendableMoveBy(moveAdjusted, ScriptableObjectsManager.Settings.CameraPanTweenDuration);

        return outOfBounds;
    }

    public void RepanCameraInsideBounds()
    {
        // The target comes from the Clamp extension applied with the pan bounds and is tweened
        // over the pan duration.
        Vector3 repanPosition = _camera.transform.position.Clamp(_cameraBoundsX, _cameraBoundsY);

        _camera.transform.DOMove(repanPosition, ScriptableObjectsManager.Settings.CameraPanTweenDuration);
    }

    public void ZoomCamera(float offset, float speed)
    {
        // Nothing to do on zero, which also avoids restarting a running zoom tween.
        if (offset == 0)
            return;

        // Positive offset shrinks the size and zooms in: size 10, offset 1, speed 2 gives 8, then
        // clamped to [_minZoom, _maxZoom].
        float zoom = _camera.orthographicSize - offset * speed;
        _camera.DOOrthoSize(Mathf.Clamp(zoom, _minZoom, _maxZoom), ScriptableObjectsManager.Settings.CameraZoomTweenDuration);
    }

    #region tween functions for script purposes
    
    public IEnumerator DoWaitMoveCamera(Vector2 cameraPos, float cameraZoomLevel, float duration = 4.0f, bool forceMove = false)
    {
        // Without forceMove a call made during another move does nothing and returns at once.
        if (forceMove || !_isMovingCamera)
        {
            _isMovingCamera = true;

            // Kills running pan and zoom tweens on both targets so they do not fight the scripted
            // move.
            _camera.transform.DOKill();
            _camera.DOKill();
            Tween moveTween = _camera.transform.DOMove(cameraPos, duration).SetEase(ScriptableObjectsManager.Settings.CameraMovementEasing).OnComplete(() => _isMovingCamera = false);

            float currentCameraOrthoSize = _camera.orthographicSize;
            // Zoom level is relative to the current size: 0.5 halves the size, which doubles the
            // magnification.
            Tween sizeTween = _camera.DOOrthoSize(currentCameraOrthoSize * cameraZoomLevel, duration).SetEase(ScriptableObjectsManager.Settings.CameraZoomEasing);

            // The routine ends when both tweens finish; the size tween may run past the move if it
            // is still going.
            yield return moveTween.WaitForCompletion();
            yield return sizeTween.WaitForCompletion();
        }
    }

    public void ResetCamera()
    {
        // Nearly instant return to the rest pose.
        MoveCameraToInitialPosition(0.1f);
    }

    public void MoveCameraToInitialPosition(float duration = 1.2f)
    {
        _camera.DOOrthoSize(_initialCameraOrthoSize, duration).SetEase(Ease.InOutSine);
        _camera.transform.DOMove(_initialCameraPosition, duration).SetEase(Ease.InOutSine);
    }

    #endregion
    
    public IEnumerator DoWaitInitGame(Vector2 patchworkSize)
    {
        _patchworkSize = patchworkSize;

        // Add offsets to avoid stretch
        _gameZone.position = new Vector3(-patchworkSize.x / 2f, -patchworkSize.y / 2f);
        // Bounds are centred on the origin because the board's corner was placed at minus half its
        // size.
        Vector2 cameraBoundsX = new Vector2(-patchworkSize.x / 2f, patchworkSize.x / 2f);
        Vector2 cameraBoundsY = new Vector2(-patchworkSize.y / 2f, patchworkSize.y / 2f);

        _cameraBoundsX = cameraBoundsX;
        _cameraBoundsY = cameraBoundsY;

        // Margins widen the fitted area: a 20 x 10 board with 0.1 margins becomes 22 x 11.
        Vector2 boardSize = new Vector2(_patchworkSize.x * (1 + ScriptableObjectsManager.Settings.CameraBoardMarginPct.x), patchworkSize.y * (1 + ScriptableObjectsManager.Settings.CameraBoardMarginPct.y));
        Vector2 screenSizeInWorldUnit = _referenceScreenSizeInWorldUnit * _initialCameraOrthoSize / _referenceCameraOrthoSize;

        float patchworkAspect = boardSize.x / boardSize.y;
        float cameraAspect = (float)Screen.width / (float)Screen.height;
        float desiredHeight = boardSize.y;
        // Width-limited when the board is wider than the screen: 22 / 11 = 2 against 1080 / 1920 =
        // 0.5625, so height becomes 22 / 0.5625 ≈ 39.1.
        if (patchworkAspect > cameraAspect)
        {
            desiredHeight = boardSize.x / cameraAspect;
        }
        // Orthographic size is half the visible height.
        _initialCameraOrthoSize = desiredHeight / 2f;

        // Zoom settings act as magnification: fitted size 20 with CameraZoomMax 4 gives the
        // closest size 5.
        _minZoom = _initialCameraOrthoSize / ScriptableObjectsManager.Settings.CameraZoomMax;
        _maxZoom = _initialCameraOrthoSize / ScriptableObjectsManager.Settings.CameraZoomMin;

        Vector3 currentCameraPos = _camera.transform.position;
        _camera.transform.position = new Vector3(currentCameraPos.x, currentCameraPos.y, currentCameraPos.z);
        _initialCameraPosition = _camera.transform.position;
        _cameraPositionWithoutOffset = _initialCameraPosition;

        // Background spans twice the visible width and the full visible height at the fitted size.
        _gameZoneBackgroundController.transform.localScale = new Vector3(_initialCameraOrthoSize * 2 * cameraAspect * 2, _initialCameraOrthoSize * 2, 1);

        _gameZoneBackgroundController.SwitchToStartGame();

        // Starts from a scaled size so the board visibly zooms in or out to the fit.
        _camera.orthographicSize = _initialCameraOrthoSize * ScriptableObjectsManager.Settings.SetupGameCameraZoomInitialPercent;
        Tweener tween = _camera.DOOrthoSize(_initialCameraOrthoSize, ScriptableObjectsManager.Settings.SetupGameCameraZoomDuration).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);
        yield return tween.WaitForCompletion();

        Vector3 camPos = _camera.transform.position;
        
        // Sharing camera copies the fitted position and size after the intro, keeping z at -10.
        var sharingController = GetComponent<SharingController>();
        sharingController.SharingCamera.transform.position = new Vector3(camPos.x, camPos.y, -10);
        sharingController.SharingCamera.orthographicSize = _initialCameraOrthoSize;
    }

    public void AdjustCameraForPanels(float timerPanelWidth, float bottomPanelHeight, float adBannerHeight)
    {
        // Uses _patchworkSize set by DoWaitInitGame, so that must run first.
        Vector2 boardSize = new Vector2(_patchworkSize.x * (1 + ScriptableObjectsManager.Settings.CameraBoardMarginPct.x), _patchworkSize.y * (1 + ScriptableObjectsManager.Settings.CameraBoardMarginPct.y));
        Vector2 screenSizeInWorldUnit = _referenceScreenSizeInWorldUnit * _initialCameraOrthoSize / _referenceCameraOrthoSize;

        float patchworkAspect = boardSize.x / boardSize.y;
        float cameraAspect = (float)Screen.width / (float)Screen.height;
        float desiredHeight = boardSize.y;
        if (patchworkAspect > cameraAspect)
        {
            desiredHeight = boardSize.x / cameraAspect;
        }
        desiredHeight /= 2; // diameter to radius

        Vector2 referenceResolution = _uiCanvas.GetComponent<CanvasScaler>().referenceResolution;

        // Enlarges the view so the board fits above the panels: 300 + 150 over a 1920 reference
        // leaves 0.766, so the size grows by about 1.31.
        desiredHeight /= (1 - (bottomPanelHeight + adBannerHeight) / referenceResolution.y);

        _initialCameraOrthoSize = desiredHeight;
        // The widest zoom allowed is derived from the enlarged rest size as in DoWaitInitGame.
        _maxZoom = _initialCameraOrthoSize / ScriptableObjectsManager.Settings.CameraZoomMin;
        
        float cameraOrthoSize = desiredHeight;

        // Canvas heights are turned into world units by orthographic size over reference height,
        // so a panel height of 300 at size 20 over 1920 gives 3.125.
        float adBannerHeightWorld = adBannerHeight * cameraOrthoSize / referenceResolution.y;
        float bottomPanelHeightWorld = bottomPanelHeight * cameraOrthoSize / referenceResolution.y;
        Vector3 currentCameraPosition = _camera.transform.position;
        // A taller bottom panel moves the camera down, raising the board on screen away from the
        // panel.
        Vector3 targetCameraPosition = currentCameraPosition + new Vector3(0, adBannerHeightWorld - bottomPanelHeightWorld, 0);
        _camera.transform.DOMove(targetCameraPosition, ScriptableObjectsManager.Settings.SetupGameCameraPanDuration).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);
        // New rest pose for ResetCamera and MoveCameraToInitialPosition, while
        // _cameraPositionWithoutOffset keeps the unshifted one.
        _initialCameraPosition = targetCameraPosition;

        _camera.DOOrthoSize(_initialCameraOrthoSize, ScriptableObjectsManager.Settings.SetupGameCameraZoomDuration).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);

        // Sized from _maxZoom so the background still covers the widest zoom allowed.
        _gameZoneBackgroundController.transform.localScale = new Vector3(_maxZoom * 2 * cameraAspect * 2, _maxZoom * 2, 1);
    }

    public void SwitchToUnicRush()
    {
        _gameZoneBackgroundController.SwitchToUnicRush();

        // Returns to the unshifted pose over 3 seconds while the background switches to the rush
        // look.
        _camera.transform.DOMove(_cameraPositionWithoutOffset, 3.0f).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);
        _camera.DOOrthoSize(_initialCameraOrthoSize, 3.0f).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);
    }

    public void UnicRushTimerHasReachedEnd()
    {
        _gameZoneBackgroundController.UnicRushTimerHasReachedEnd();
    }

    public void DoSkipAnimation()
    {
        _gameZoneBackgroundController.DoSkipAnimation();
    }

    public void PlayEndOfGameAnimation()
    {
        // Move takes 3 seconds and zoom 2 seconds, both ending on the unshifted pose.
        _camera.transform.DOMove(_cameraPositionWithoutOffset, 3.0f).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);
        _camera.DOOrthoSize(_initialCameraOrthoSize, 2.0f).SetEase(ScriptableObjectsManager.Settings.SetupGameCameraEasing);

        _gameZoneBackgroundController.SwitchToEndOfGame();
    }
}
