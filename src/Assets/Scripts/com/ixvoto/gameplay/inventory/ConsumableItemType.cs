/*
 * Lists consumable item kinds; PotionOfHealing is value zero and the default.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.inventory
{
    public enum ConsumableItemType
    {
        PotionOfHealing,
        PotionOfDefense,
        PotionOfStrength,
        HeroicBrew,
        PotionOfHealingHalf,
        RingOfReturn,
        ElixirOfLife,
    }
}
