using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// None is zero, so default(MoveToTrapMode) means no trap action is pending.
    /// </summary>
    public enum MoveToTrapMode
    {
        None,
        DisarmTrap,
        JumpTrap
    }
}
