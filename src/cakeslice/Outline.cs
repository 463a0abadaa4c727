/*
 * Registers the renderer with the OutlineEffect on each camera while enabled, and removes it on
 * disable, in the editor as well as at runtime.
 */
using System.Linq;
using UnityEngine;

namespace cakeslice
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        public int color;
        public bool eraseRenderer;
        
        [HideInInspector]
        public int originalLayer;
        [HideInInspector]
        public Material[] originalMaterials;
        
        public Renderer Renderer { get; private set; }

        void Awake()
        {
            Renderer = GetComponent<Renderer>();
        }

        void OnEnable()
        {
            // Camera.allCameras lists only enabled cameras, so a camera enabled later misses this
            // outline until it is enabled again.
            var outlineEffects = Camera.allCameras.AsEnumerable()
                .Select(c => c.GetComponent<OutlineEffect>())
                .Where(e => e != null);

            foreach (var outlineEffect in outlineEffects)
            {
                outlineEffect.AddOutline(this);
            }
        }

        void OnDisable()
        {
            var outlineEffects = Camera.allCameras.AsEnumerable()
                .Select(c => c.GetComponent<OutlineEffect>())
                .Where(e => e != null);

            foreach (var outlineEffect in outlineEffects)
            {
                outlineEffect.RemoveOutline(this);
            }
        }
    }
}
