/*
 * A dialog that shows a spell card's title, image and description. It starts hidden, DisplayDialog
 * fills the fields and activates every child, and CloseDialog deactivates them again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.spells
{
    public class SpellCastCardDisplayUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text headerText;
        [SerializeField] private Image spellImage;
        [SerializeField] private TMP_Text descriptionText;

        private void Awake()
        {
            CloseDialog();
        }

        public void CloseDialog()
        {
            // Only the children are toggled, so this object stays active and can still receive
            // DisplayDialog calls.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void DisplayDialog(SpellCard spell)
        {
            headerText.text = spell.GetTitleText();
            spellImage.sprite = spell.GetSpellImage();
            descriptionText.text = spell.GetDescription();
            
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
