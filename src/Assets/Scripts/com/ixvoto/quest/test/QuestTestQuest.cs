/*
 * Minimal quest that supplies only a name, instruction text and an empty mission-success step,
 * leaving the rest to QuestBase.
 */
using UnityEngine;
using Mirror;
using com.ixvoto.common.types;
using com.ixvoto.quest.common;
using com.ixvoto.gameplay;

namespace com.ixvoto.quest.test
{
	public class QuestTestQuest : QuestBase
	{
		public override string GetQuestInstructions()
		{
			return "Test Quest";
		}

		public override string GetQuestName()
		{
			return "Test Quest";
		}

		protected override void ProcessMissionSuccess()
		{
		}
	}
}
