/*
 * Lets a player pick a hero type from a panel whose child objects start hidden. DisplayUI stores
 * the callback, shows the children and enables only the buttons for hero types that the scene's
 * QuestBase reports as deceased. Each public selection method hides the panel again and passes its
 * hero type to the stored callback.
 */
using System;
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.quest.common;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.ui
{
    public class ElixirOfLifeHeroSelectorUI : MonoBehaviour
    {
        [SerializeField] private Button barbarianButton;
        [SerializeField] private Button dwarfButton;
        [SerializeField] private Button elfButton;
        [SerializeField] private Button wizardButton;

        /// <summary>
        /// DisplayUI sets this, and until then it is null, so a selection made earlier only hides
        /// the panel.
        /// </summary>
        private Action<HeroType> selectorAction;
        
        private void Awake()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void DisplayUI(Action<HeroType> selectorAction)
        {
            this.selectorAction = selectorAction;
            
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }

            var questManager = FindObjectOfType<QuestBase>();
            // With no QuestBase in the scene, the panel is shown but the buttons keep their
            // previous interactable states.
            if (questManager == null)
            {
                return;
            }

            var deceasedHeroTypes = questManager.GetDeceasedHeroTypes();
            barbarianButton.interactable = deceasedHeroTypes.Contains(HeroType.Barbarian);
            dwarfButton.interactable = deceasedHeroTypes.Contains(HeroType.Dwarf);
            elfButton.interactable = deceasedHeroTypes.Contains(HeroType.Elf);
            wizardButton.interactable = deceasedHeroTypes.Contains(HeroType.Wizard);
        }

        public void BarbarianSelected()
        {
            HeroTypeSelected(HeroType.Barbarian);
        }
        
        public void DwarfSelected()
        {
            HeroTypeSelected(HeroType.Dwarf);
        }
        
        public void ElfSelected()
        {
            HeroTypeSelected(HeroType.Elf);
        }
        
        public void WizardSelected()
        {
            HeroTypeSelected(HeroType.Wizard);
        }
        private void HeroTypeSelected(HeroType heroType)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            // The callback runs after the panel is hidden, so if it calls DisplayUI again, the
            // panel stays visible.
            selectorAction?.Invoke(heroType);
        }
    }
}
