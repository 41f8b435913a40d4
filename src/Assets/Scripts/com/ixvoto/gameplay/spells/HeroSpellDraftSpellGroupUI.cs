/*
 * A button for one spell family in the draft. Init sets the family and its label. EnableSelection
 * sets whether the button works and who hears of a pick. SelectClicked passes the family to that
 * handler only while the button is interactable.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// One spell family offered in the spell draft.
    /// </summary>
    public class HeroSpellDraftSpellGroupUI : MonoBehaviour
    {
        [SerializeField] private Button selectButton;
        [SerializeField] private TMP_Text familyText;

        private Action<SpellFamily> selectedHandler;

        public SpellFamily SpellFamily { get; private set; }

        public void Init(SpellFamily family)
        {
            SpellFamily = family;
            familyText.text = family.ToString();
        }

        public void EnableSelection(bool enable, Action<SpellFamily> onSelected)
        {
            selectButton.interactable = enable;
            selectedHandler = onSelected;
        }

        public void SelectClicked()
        {
            if (selectButton.interactable)
            {
                selectedHandler?.Invoke(SpellFamily);
            }
        }
    }
}
