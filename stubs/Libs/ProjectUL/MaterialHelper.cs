// Stand-in for ProjectUL.Modularity: MaterialHelper tweens one material property through a renderer's property block.
using DG.Tweening;
using UnityEngine;

namespace ProjectUL.Modularity
{
    public static class MaterialHelper
    {
        public static Tweener TweenMaterialProperty(Renderer renderer, MaterialPropertyBlock block, string property, float from, float to, float duration)
        {
            float value = from;
            return DOTween.To(() => value, v => { value = v; block.SetFloat(property, v); renderer.SetPropertyBlock(block); }, to, duration);
        }

        public static Tweener TweenMaterialProperty(Renderer renderer, MaterialPropertyBlock block, string property, Color from, Color to, float duration)
        {
            Color value = from;
            return DOTween.To(() => value, v => { value = v; block.SetColor(property, v); renderer.SetPropertyBlock(block); }, to, duration);
        }
    }
}
