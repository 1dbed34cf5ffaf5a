using UnityEngine;

namespace GUI.ScenarioSelect
{
    /// <summary>
    /// ScenarioTemplate is copied for each active scenario.
    /// </summary>
    public class ScenarioSelectScreenInformer : MonoBehaviour
    {
        public GameObject ScenarioTemplate;
    }
}
