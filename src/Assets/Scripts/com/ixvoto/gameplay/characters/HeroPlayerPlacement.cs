using com.ixvoto.quest.common;
using Mirror;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// Reports a spawned hero to the quest, which begins play once every hero of the game is placed.
    /// </summary>
    public class HeroPlayerPlacement : NetworkBehaviour
    {
        public override void OnStartServer()
        {
            QuestBase quest = FindObjectOfType<QuestBase>();
            if (quest != null)
            {
                quest.RegisterHero(GetComponent<HeroActor>().HeroType);
            }
        }
    }
}
