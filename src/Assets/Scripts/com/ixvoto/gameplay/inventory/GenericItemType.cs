/*
 * Lists generic item kinds; Toolkit is value zero and the default.
 */
#nullable enable
namespace com.ixvoto.gameplay.inventory
{
    public enum GenericItemType
    {
        Toolkit,
        TalismanOfLore,
        WandOfMagic,
    }
}
