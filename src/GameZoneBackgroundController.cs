/*
 * Drives the board background through three phases by tweening the shader's _Percent value, going
 * to 0 for the game start, 0.5 for the bonus rush and 1 for the end of game. Particles stay hidden
 * until the rush and speed up when its timer ends. Short flashes fade _CrushAlpha or _SkipAlpha
 * from 1 to 0, and every tween shares one property block.
 */
using ProjectUL.Modularity;
using UnityEngine;

public class GameZoneBackgroundController : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particleSystem;

    private MaterialPropertyBlock _materialPropertyBlock;
    private MeshRenderer _meshRenderer;
    private float _startTime;

    /// <summary>
    /// Module handle kept from Awake; setting simulationSpeed on it changes the particle system
    /// itself.
    /// </summary>
    private ParticleSystem.MainModule _mainPS;

    private void Awake()
    {
        _materialPropertyBlock = new MaterialPropertyBlock();
        _meshRenderer = GetComponent<MeshRenderer>();

        _particleSystem.gameObject.SetActive(false);

        _mainPS = _particleSystem.main;
    }

    public void SwitchToUnicRush()
    {
        // Starts from the _Percent value read from the shared block, the same block handed to each
        // tween.
        float start = _materialPropertyBlock.GetFloat("_Percent");
        MaterialHelper.TweenMaterialProperty(_meshRenderer, _materialPropertyBlock, "_Percent", start, 0.5f, 2.0f);
        _particleSystem.gameObject.SetActive(true);

        // Resets any speed-up left by an earlier rush end.
        _mainPS.simulationSpeed = 1;
    }

    public void SwitchToStartGame()
    {
        float start = _materialPropertyBlock.GetFloat("_Percent");
        MaterialHelper.TweenMaterialProperty(_meshRenderer, _materialPropertyBlock, "_Percent", start, 0, 2.0f);
    }

    public void SwitchToEndOfGame()
    {
        float start = _materialPropertyBlock.GetFloat("_Percent");
        MaterialHelper.TweenMaterialProperty(_meshRenderer, _materialPropertyBlock, "_Percent", start, 1, 2.0f);
    }

    public void UnicRushTimerHasReachedEnd()
    {
        MaterialHelper.TweenMaterialProperty(_meshRenderer, _materialPropertyBlock, "_CrushAlpha", 1f, 0, 0.3f);
        // Multiplies, so each call speeds particles up 1.8 times more until SwitchToUnicRush
        // resets the speed to 1.
        _mainPS.simulationSpeed *= 1.8f;
    }

    public void DoSkipAnimation()
    {
        MaterialHelper.TweenMaterialProperty(_meshRenderer, _materialPropertyBlock, "_SkipAlpha", 1f, 0, 0.3f);
    }
}
