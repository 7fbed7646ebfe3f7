/*
 * Shows a side panel that offers to open a wood or gold chest at once for coins. DoDisplayPanel
 * records the chest type, places the panel vertically, sets the icon and fill count, starts a
 * once-per-second pricing loop, and slides the panel in from the left. Each refresh reprices by
 * whole minutes left; once the chest is ready the price drops to zero and DoHidePanel stops the
 * loop, slides the panel out and deactivates it.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OpenChestNowPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private TextMeshProUGUI _contentCountText;
    [SerializeField] private Image _contentImage;
    [SerializeField] private TextMeshProUGUI _nbCoinToAccelerateText;

    /// <summary>
    /// Awake shifts the panel 540 units left and stores that as _initialPosX; display slides back
    /// by 540 and hide slides a further 540 left.
    /// </summary>
    private float _offsetXOutOfScreen = -540f;
    [SerializeField] private float _offsetYWood;
    [SerializeField] private float _offsetYGold;

    private float _initialPosX;
    private float _initialPosY;

    public VirtualMoneyTypeEnum ChestContentType { get; private set; }

    public int NbCoinsToAccelerate { get; private set; }

    private Coroutine _monitorAccelerateChestCoroutine;
    private WaitForSeconds _waitMonitorAccelerateChestInterval;
    private bool _monitorAccelerateChest = false;

    void Awake()
    {
        _monitorAccelerateChest = false;

        // Y is captured before any change, so the wood and gold offsets are added to the layout
        // position.
        _initialPosY = _panelTransform.position.y;
        _panelTransform.position = new Vector3(_panelTransform.position.x + _offsetXOutOfScreen, _panelTransform.position.y, _panelTransform.position.z);
        _initialPosX = _panelTransform.position.x;
    }

    /// <summary>
    /// Refreshes before waiting, so the price is set as soon as monitoring starts.
    /// </summary>
    IEnumerator MonitorAccelerateChest()
    {
        while (_monitorAccelerateChest == true)
        {
            RefreshView();

            yield return _waitMonitorAccelerateChestInterval;
        }
    }

    void StartMonitoringAccelerateChest()
    {
        StopMonitoringAccelerateChest();

        float monitorInterval = 1f;
        _waitMonitorAccelerateChestInterval = new WaitForSeconds(monitorInterval);
        _monitorAccelerateChest = true;
        _monitorAccelerateChestCoroutine = StartCoroutine(MonitorAccelerateChest());
    }

    void StopMonitoringAccelerateChest()
    {
        _monitorAccelerateChest = false;

        if (_monitorAccelerateChestCoroutine != null)
        {
            StopCoroutine(_monitorAccelerateChestCoroutine);
            _monitorAccelerateChestCoroutine = null;
        }
    }

    void RefreshView()
    {
        if (UserDataManager.GameCompletion.ChestCollection.IsChestReady(ChestContentType))
        {
            NbCoinsToAccelerate = 0;
            // DoHidePanel runs as its own coroutine and stops monitoring, which ends the loop that
            // called this.
            StartCoroutine(DoHidePanel());
        }
        else
        {
            // The cast applies before the division, so 359.7 seconds left becomes 359 and then 5
            // minutes.
            NbCoinsToAccelerate = ScriptableObjectsManager.GameConfig.GetAccelerateChestPriceInCoin(ChestContentType, (int)UserDataManager.GameCompletion.ChestCollection.NbSecondsLeftOnChest(ChestContentType) / 60);
            _nbCoinToAccelerateText.text = NbCoinsToAccelerate.ToString();
        }
    }

    public IEnumerator DoDisplayPanel(VirtualMoneyTypeEnum chestContentType)
    {
        this.gameObject.SetActive(true);

        ChestContentType = chestContentType;

        if (ChestContentType == VirtualMoneyTypeEnum.Wood)
        {
            // A zero-duration tween with snapping places the panel at the wood height.
            _panelTransform.DOMoveY(_initialPosY + _offsetYWood, 0f, true);
            _contentImage.sprite = ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Wood;
        }
        else
        {
            _panelTransform.DOMoveY(_initialPosY + _offsetYGold, 0f, true);
            _contentImage.sprite = ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Gold;
        }

        int nbContent = UserDataManager.GameCompletion.ChestCollection.ChestContent(ChestContentType);
        int chestSize = UserDataManager.GameCompletion.ChestCollection.ChestSize(ChestContentType);
        _contentCountText.text = $"{nbContent}/{chestSize}";

        // The first price is computed here, before the slide-in starts.
        StartMonitoringAccelerateChest();

        yield return _panelTransform.DOMoveX(_initialPosX - _offsetXOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        StopMonitoringAccelerateChest();

        yield return _panelTransform.DOMoveX(_initialPosX + _offsetXOutOfScreen, 0.2f).SetEase(Ease.InExpo).WaitForCompletion();

        this.gameObject.SetActive(false);
    }
}
