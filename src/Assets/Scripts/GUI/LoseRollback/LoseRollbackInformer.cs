/*
 * Holds the scene references and values for the lose-rollback dialog. LoseRollbackScreen reads the
 * advice cost of a rollback and how far branch levels are reset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GUI.LoseRollback
{
    public class LoseRollbackInformer : MonoBehaviour
    {
        public GameObject MoneyBlock;
        public GameObject AdviceBlock;

        public Button BuyMoney;
        public Button UseAdvice;

        public Text AdviceText;
        public Text AdviceCurrentCountText;
        public Text AdviceNeedCountText;

        public int AdviceNeedCount = 3;
        /// <summary>
        /// Passed to ResetBranchLevels when advices are spent.
        /// </summary>
        public int BrachesResetCount = 10;

        public Button JustLoseButton;
    }
}
