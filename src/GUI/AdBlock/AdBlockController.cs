/*
 * Unity component that builds an ad banner under its own transform. It reports its enable and
 * disable to the global ad module when one exists. Callers can toggle the banner's boostarter
 * block and show an upper-cased name on it.
 */
using Helpers.Extension;
using UnityEngine;

namespace GUI.AdBlock
{
    public class AdBlockController : MonoBehaviour
    {
        private AdBlockInformer _informer;

        private void Awake()
        {
            // The banner prefab must carry an AdBlockInformer. Its boostarter block, if present,
            // starts hidden.
            var banner = "GUI/Other/ad_banner".LoadAndInstantiate(transform);
            _informer = banner.GetComponent<AdBlockInformer>();
            if (_informer.BoostarterBlock != null)
            {
                _informer.BoostarterBlock.SetActive(false);
            }
        }

        private void OnEnable()
        {
            if (_.AdModule != null)
            {
                _.AdModule.OnControllerEnable(this);
            }
        }

        private void OnDisable()
        {
            if (_.AdModule != null)
            {
                _.AdModule.OnControllerDisable(this);
            }
        }

        private void OnDestroy()
        {
        }

        public void SetActiveBoomstarterBlock(bool isActive)
        {
            if (_informer.BoostarterBlock != null)
            {
                _informer.BoostarterBlock.SetActive(isActive);
            }
        }

        public void ShowName(string newName)
        {
            // A missing Name text is skipped, but newName itself must not be null.
            if (_informer.Name == null)
            {
                return;
            }
            _informer.Name.text = newName.ToUpper();
        }
    }
}
