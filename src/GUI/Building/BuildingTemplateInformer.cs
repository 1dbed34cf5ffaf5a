/*
 * Holds the references for one building tile, which BuildingScreen clones and fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Building {
  public class BuildingTemplateInformer : MonoBehaviour {
    public Button Button;
    public Image Icon;
    public Text Name;
    public Text Level;
  }
}
