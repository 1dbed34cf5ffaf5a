using UnityEngine;

namespace Helpers
{
    /// <summary>
    /// Marks an object that takes clicks; RegionInformer requires it.
    /// </summary>
    public class ClickHelper : MonoBehaviour
    {
    }
}
