using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// Shows the item held by a slot: its icon and its name.
    /// </summary>
    public class InventoryItemIcon : MonoBehaviour
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private TMP_Text itemNameText;

        public void SetItem(InventoryItem item)
        {
            iconImage.enabled = item != null;
            iconImage.sprite = item == null ? null : item.GetIcon();
            itemNameText.text = item == null ? string.Empty : item.GetDisplayName();
        }
    }
}
