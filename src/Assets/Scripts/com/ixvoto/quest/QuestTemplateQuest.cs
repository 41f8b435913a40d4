/*
 * An empty QuestBase subclass that adds no members or overrides.
 */
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.quest
{
    public class QuestTemplateQuest : QuestBase
    {
    }
}
