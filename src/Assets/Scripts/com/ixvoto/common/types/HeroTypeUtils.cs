using System.Collections.Generic;

namespace com.ixvoto.common.types
{
    public static class HeroTypeUtils
    {
        /// <summary>
        /// The four heroes a player can choose (Sir Ragnar and others only join within a quest).
        /// </summary>
        public static IEnumerable<HeroType> GetNormalCharacterTypes()
        {
            return new[] { HeroType.Barbarian, HeroType.Dwarf, HeroType.Elf, HeroType.Wizard };
        }
    }
}
