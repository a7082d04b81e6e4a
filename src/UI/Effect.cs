/*
 * Prepares an effect object to be drawn on the UI. It gives the object a RectTransform anchored at
 * the bottom-left corner if it has none. It then walks the whole hierarchy, putting every object
 * on the "UI" layer and giving each particle renderer sort order 1.
 */
using UnityEngine;

namespace UI 
{
    public class Effect : MonoBehaviour
    {
        private void Awake()
        {
            if (gameObject.GetComponent<RectTransform>() == null)
            {
                RectTransform rectTransform = gameObject.AddComponent<RectTransform>();
                rectTransform.anchorMin = Vector3.zero;
                rectTransform.anchorMax = Vector3.zero;
            }
            SetLayerAndSortOrder(gameObject.transform, LayerMask.NameToLayer("UI"), 1);
        }

        /// <summary>
        /// This recurses depth-first through every descendant. Only objects that have both a
        /// ParticleSystem and a ParticleSystemRenderer get the sort order; all the others change
        /// only their layer.
        /// </summary>
        private void SetLayerAndSortOrder(Transform parent, int layer, int sortOrder)
        {
            parent.gameObject.layer = layer;
            if (parent.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystemRenderer particleRenderer = parent.GetComponent<ParticleSystemRenderer>();
                if (particleRenderer != null)
                {
                    particleRenderer.sortingOrder = sortOrder;
                }
            }
            foreach (Transform child in parent)
            {
                SetLayerAndSortOrder(child, layer, sortOrder);
            }
        }
    }
 }
