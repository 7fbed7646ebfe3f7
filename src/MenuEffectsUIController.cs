/*
 * Spawns a stream of currency pieces under this object. Each piece scales up and back down while
 * it tweens from an origin, through an offset midpoint, to a destination, and each plays a pitched
 * gain sound. Awake aligns the camera to screen pixel space. On the first flow the camera starts
 * rendering into a lazily created texture that a raw image displays. DoPopVirtualMoneyFlow is a
 * coroutine that yields between pops, so the pieces are spread across the requested duration.
 */
using System;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuEffectsUIController : MonoBehaviour {
    #region attributes
    private SoundManager _soundManager;

    [SerializeField] private Camera _camera;
    [SerializeField] private RawImage _rawImage;
    private RenderTexture _renderTexture;

    /// <summary>
    /// Piece count comes from comparing the flow duration against _nbToPopDurationLimit.
    /// </summary>
    [SerializeField] private int _nbToPopIfLessThanDurationLimit = 4;
    [SerializeField] private int _nbToPopIfMoreThanDurationLimit = 8;
    [SerializeField] private float _nbToPopDurationLimit = 1f;

    [SerializeField] private Ease _moneyFlowEaseToAngle = Ease.Linear;
    [SerializeField] private float _moneyFlowMoveDurationFromOriginToAngle = 0.35f;
    [SerializeField] private Ease _moneyFlowEaseToDestination = Ease.Linear;
    [SerializeField] private float _moneyFlowMoveDurationFromAngleToDestination = 0.45f;

    [SerializeField] private float _soundPitchWood = 0.85f;
    [SerializeField] private float _soundPitchGold = 1.15f;
    [SerializeField] private float _soundPitchCoin = 1f;
    #endregion

    #region lifecycle
    private void Awake() {     
        _soundManager = GameObject.Find("Global Controllers").GetComponent<SoundManager>();
        // With size at half the screen height and the camera centred on the screen, one world unit
        // spans one screen pixel, so screen-space positions can be used directly.
        _camera.orthographicSize = Screen.height / 2;
        _camera.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, -10);
    }

    private void SetupRenderTexture() {
        // Built once and reused by every later flow.
        if (_renderTexture == null) {
            int renderTextureWidth = Convert.ToInt32(Screen.width * 0.5f);
            int renderTextureHeight = Convert.ToInt32(Screen.height * 0.5f);

            // Only taken when half the screen height exceeds 2048; the height is then limited to
            // 2048 and the width follows from the screen aspect ratio.
            if (renderTextureHeight > 2048) {
                float aspectRatio = (float)Screen.width / Screen.height;
                renderTextureHeight = 2048;
                renderTextureWidth = Convert.ToInt32(renderTextureHeight * aspectRatio);
            }

            _renderTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, 8);
            _camera.targetTexture = _renderTexture;
            _rawImage.texture = _renderTexture;
        }
    }

    private void OnDestroy() {
        // The texture was made here, so it is released with this controller.
        if (_renderTexture != null) {
            Destroy(_renderTexture);
        }
    }
    #endregion

    #region public methods
    public IEnumerator DoPopVirtualMoneyFlow(VirtualMoneyTypeEnum vmType, IVirtualMoneyFlowOrigin origin, IVirtualMoneyFlowDestination destination,int offsetValue, float duration, float angleX, float angleY) {
        SetupRenderTexture();
        _rawImage.gameObject.SetActive(true);

        GameObject prefabToPop = null;
        // This switch has no default. An unknown type leaves the prefab null, but the pitch switch
        // below throws before anything is instantiated.
        switch (vmType) {
            case VirtualMoneyTypeEnum.Wood:
                prefabToPop = ScriptableObjectsManager.PrefabLibrary.WoodFlowPrefab;
                break;
            case VirtualMoneyTypeEnum.Gold:
                prefabToPop = ScriptableObjectsManager.PrefabLibrary.GoldFlowPrefab;
                break;
            case VirtualMoneyTypeEnum.Coin:
                prefabToPop = ScriptableObjectsManager.PrefabLibrary.CoinFlowPrefab;
                break;
        }

        // For example, a duration of 1.5 exceeds the limit of 1 and gives 8 pieces, 0.1875 s
        // apart. A duration of exactly 1 gives 4 pieces, 0.25 s apart.
        int nbToPop                     = duration > _nbToPopDurationLimit ? _nbToPopIfMoreThanDurationLimit : _nbToPopIfLessThanDurationLimit;
        float delayBetweenPops          = duration / nbToPop;

        // Both endpoint animations receive the whole flow length.
        origin.PlayFlowOriginAnimation(offsetValue,nbToPop * delayBetweenPops);
        destination.PlayFlowDestinationAnimation(offsetValue, nbToPop * delayBetweenPops);

        // Read once, so every piece flies between these fixed points.
        Vector3 originPosition          = origin.FlowOriginPosition;
        Vector3 destinationPosition     = destination.FlowDestinationPosition;

        float pitch = 1;
        switch (vmType) {
            case VirtualMoneyTypeEnum.Wood:
                pitch = _soundPitchWood;
                break;
            case VirtualMoneyTypeEnum.Gold:
                pitch = _soundPitchGold;
                break;
            case VirtualMoneyTypeEnum.Coin:
                pitch = _soundPitchCoin;
                break;
            default:
                throw new Exception("Unknown Virtual Money Type : " + vmType);
        }

        for (int i = 0; i < nbToPop; i++) {
            _soundManager.PlayGainSound(pitch);

            // Parented here, then local z is zeroed so the piece sits on this controller's plane.
            GameObject piece = Instantiate(prefabToPop, transform);
            piece.transform.position = originPosition;
            Vector3 localPos = piece.transform.localPosition;
            localPos.z = 0;
            piece.transform.localPosition = localPos;

            // do shaking pop
            Vector3 originalScale = piece.transform.localScale;
            // Grows to double size over 0 to 0.3 s, then shrinks back over 0.7 to 1.0 s.
            piece.transform.DOScale(2 * originalScale, 0.3f);
            piece.transform.DOScale(originalScale, 0.3f).SetDelay(0.7f);

            // do move
            Sequence moveSequence = DOTween.Sequence();
            // For example, origin (100,200) with angle (50,-80) gives midpoint x,y of (150,120).
            Vector3 midPoint= originPosition + new Vector3(angleX, angleY, 0);
            moveSequence.Append(piece.transform .DOMove(midPoint, _moneyFlowMoveDurationFromOriginToAngle).SetEase(_moneyFlowEaseToAngle));
            moveSequence.Append(piece.transform.DOMove(destinationPosition, _moneyFlowMoveDurationFromAngleToDestination).SetEase(_moneyFlowEaseToDestination));
            // Destroyed only when both legs finish, 0.8 s after spawn with the default durations.
            moveSequence.OnComplete(() => { Destroy(piece); });

            // Also waits after the last pop, so the coroutine ends about one duration after it
            // starts, before the last piece lands.
            yield return new WaitForSeconds(delayBetweenPops);
        }
        
    }
    #endregion
}
