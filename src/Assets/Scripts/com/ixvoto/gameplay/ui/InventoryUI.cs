/*
 * Asks how much gold one hero gives another. OpenGoldTransferUI stores both heroes and limits the
 * slider to the giver's coins at that moment. Confirming sends the rounded amount through the
 * giver's Purse command and hides the panel.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// The heroes' inventory panels, and the question of how much gold one hero gives another.
    /// </summary>
    public class InventoryUI : MonoBehaviour
    {
        [SerializeField] private GameObject goldTransferPanel;
        [SerializeField] private TMP_Text goldTransferText;
        [SerializeField] private Slider goldAmountSlider;

        private GameObject giver;
        private GameObject receiver;

        private void Awake()
        {
            goldTransferPanel.SetActive(false);
        }

        public void OpenGoldTransferUI(GameObject fromHero, GameObject toHero)
        {
            giver = fromHero;
            receiver = toHero;
            int coins = fromHero.GetComponent<Purse>().GetCoins();
            goldAmountSlider.minValue = 0;
            // With 0 coins the range is 0 to 0, so only 0 can be given.
            goldAmountSlider.maxValue = coins;
            goldAmountSlider.value = 0;
            goldTransferText.text = $"How much gold does {fromHero.GetComponent<HeroActor>().HeroName} give {toHero.GetComponent<HeroActor>().HeroName}? (up to {coins})";
            goldTransferPanel.SetActive(true);
        }

        public void ConfirmGoldTransferClicked()
        {
            // A slider value of 2.6 becomes 3. The panel must be opened first so that giver and
            // receiver are set.
            giver.GetComponent<Purse>().CmdGiveCoins(receiver, Mathf.RoundToInt(goldAmountSlider.value));
            goldTransferPanel.SetActive(false);
        }

        public void CancelGoldTransferClicked()
        {
            goldTransferPanel.SetActive(false);
        }
    }
}
