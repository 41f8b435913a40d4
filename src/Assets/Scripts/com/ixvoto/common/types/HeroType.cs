/*
 * Lists hero kinds as a serializable enum; Barbarian is value zero and the default.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.common.types
{
    [Serializable]
    public enum HeroType
    {
        Barbarian,
        Dwarf,
        Elf,
        Wizard,
        SirRagnar,
        Other,
    }
}
