/*
 * Plays a celebration burst: Start fans the elements evenly over a quarter turn and fades each
 * one's tint alpha from 0.25 to 0, while Update keeps every element spinning, each a step faster
 * than the one before.
 */
using ProjectUL.Modularity;
using UnityEngine;
using UnityEngine.Rendering;

public class UnicFoundEffectController : MonoBehaviour
{
    [SerializeField] private Transform[] _elements;

    private int _nbElements;

    [SerializeField] private float _speed = 1f;
    [SerializeField] private float _speedDiff = 1f;

    private void Start()
    {
        _nbElements = _elements.Length;
        
        for (int i = 0; i < _nbElements; i++) {
            _elements[i].rotation = Quaternion.Euler(0, 0, i * 90f / _nbElements);
            
            var materialPropertyBlock = new MaterialPropertyBlock();
            MaterialHelper.TweenMaterialProperty(_elements[i].GetComponent<MeshRenderer>(),materialPropertyBlock, "_Tint", new Color(1f,1f,1f,0.25f),  new Color(1f,1f,1f,0f), ScriptableObjectsManager.Settings.UnicFoundAnimationDuration * 0.7f);
        }
    }

    private void Update()
    {
        for (int i = 0; i < _nbElements; i++)
        {
            // Rotation is per frame, not scaled by time; with _speed 1 and _speedDiff 1, element 2
            // turns 3 degrees each frame.
            _elements[i].Rotate(new Vector3(0,0,(1+i*_speedDiff) * _speed));
        }
        
    }
}
