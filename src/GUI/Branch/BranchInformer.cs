/*
 * View references for one branch tile. BranchScreen needs at least three ColorByAmount colours,
 * indexed 0, 1 and 2 by amount band.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI.Branch
{
    public class BranchInformer : MonoBehaviour
    {
        public Button Button;
        public Image Icon;
        public Text Text;
        public Image Background;
        public Color[] ColorByAmount;
        public GameObject CountContainer;
        public Text Count;
        public GameObject LockContsiner;
        public GameObject PrisonContainer;
    }
}
