/*
 * Defines the base for all hero turn events, which holds only the event's type, plus the Mirror
 * extension methods that send any such event over the network. WriteHeroTurnEvent writes the type
 * as an int tag and then calls the matching subclass's WriteEventData. ReadHeroTurnEvent reads
 * that tag and passes control to the matching ReadEventData, which builds a new event. Each
 * subclass sets eventType in its constructor, and that value alone picks the branch. Adding an
 * event type therefore means adding a case to both switches, with the payload in the same order on
 * both sides.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class HeroTurnEvent
    {
        /// <summary>
        /// A plain HeroTurnEvent never assigns this, so its value is the enum's default.
        /// </summary>
        protected HeroTurnEventType eventType;

        /// <summary>
        /// Read-only; the validators branch on this value and then downcast to reach the event's
        /// own data.
        /// </summary>
        public HeroTurnEventType EventType
        {
            get
            {
                return eventType;
            }
        }
    }

    /// <summary>
    /// These are extension methods on NetworkWriter and NetworkReader, so Mirror can use them as
    /// the custom serializer pair for HeroTurnEvent.
    /// </summary>
    public static class HeroTurnEventCustomReadWriteFunctions
    {
        public static void WriteHeroTurnEvent(this NetworkWriter writer, HeroTurnEvent eventData)
        {
            // The tag goes first so the reader can choose a branch before reading anything else.
            // For example, an AttackEnemy event writes its tag, then the enemy, the weapon ID and
            // the enemy type.
            writer.WriteInt32((int) eventData.EventType);
            // A type with no case here writes only its tag and no data.
            switch (eventData.EventType)
            {
                // The cast uses 'as', so the value passed on is null when the instance is not the
                // class its type tag names.
                case HeroTurnEventType.AttackEnemy:
                    AttackEnemyEvent.WriteEventData(writer, eventData as AttackEnemyEvent);
                    break;
                case HeroTurnEventType.CastSpell:
	                CastSpellEvent.WriteEventData(writer, eventData as CastSpellEvent);
	                break;
				case HeroTurnEventType.LoseTurn:
                    LoseTurnEvent.WriteEventData(writer, eventData as LoseTurnEvent);
                    break;
                case HeroTurnEventType.MovementStepCompleted:
                    MovementStepCompletedEvent.WriteEventData(writer, eventData as MovementStepCompletedEvent);
                    break;
                case HeroTurnEventType.RollMovementCompleted:
                    RollMovementCompletedEvent.WriteEventData(writer, eventData as RollMovementCompletedEvent);
                    break;
	            case HeroTurnEventType.RollMovementStarted:
		            RollMovementStartedEvent.WriteEventData(writer, eventData as RollMovementStartedEvent);
		            break;
				case HeroTurnEventType.SearchForSecretDoors:
                    SearchForSecretDoorsEvent.WriteEventData(writer, eventData as SearchForSecretDoorsEvent);
                    break;
                case HeroTurnEventType.SearchForTraps:
                    SearchForTrapsEvent.WriteEventData(writer, eventData as SearchForTrapsEvent);
                    break;
                case HeroTurnEventType.SearchForTreasure:
                    SearchForTreasureEvent.WriteEventData(writer, eventData as SearchForTreasureEvent);
                    break;
                case HeroTurnEventType.TriggerFallingRockTrap:
                    TriggerFallingRockTrapEvent.WriteEventData(writer, eventData as TriggerFallingRockTrapEvent);
                    break;
                case HeroTurnEventType.TriggerPitTrap:
                    TriggerPitTrapEvent.WriteEventData(writer, eventData as TriggerPitTrapEvent);
                    break;
	            case HeroTurnEventType.TriggerSpearTrap:
		            TriggerSpearTrapEvent.WriteEventData(writer, eventData as TriggerSpearTrapEvent);
		            break;
	            case HeroTurnEventType.TurnStart:
		            TurnStartEvent.WriteEventData(writer, eventData as TurnStartEvent);
		            break;
		        case HeroTurnEventType.DisarmFurnitureTraps:
			        DisarmFurnitureTrapsEvent.WriteEventData(writer, eventData as DisarmFurnitureTrapsEvent);
			        break;
		        case HeroTurnEventType.ApproachingTrap:
			        ApproachingTrapEvent.WriteEventData(writer, eventData as ApproachingTrapEvent);
			        break;
		        case HeroTurnEventType.DisarmTrapAttempt:
			        DisarmTrapAttemptEvent.WriteEventData(writer, eventData as DisarmTrapAttemptEvent);
			        break;
	            case HeroTurnEventType.JumpTrapAttempt:
		            JumpTrapAttemptEvent.WriteEventData(writer, eventData as JumpTrapAttemptEvent);
		            break;
	            case HeroTurnEventType.BreakSpell:
		            BreakSpellEvent.WriteEventData(writer, eventData as BreakSpellEvent);
		            break;
            }
        }

        public static HeroTurnEvent ReadHeroTurnEvent(this NetworkReader reader)
        {
            // The stream must be positioned at the start of an event written by
            // WriteHeroTurnEvent, so that this int is the tag.
            var eventType = (HeroTurnEventType) reader.ReadInt32();
            switch (eventType)
            {
                case HeroTurnEventType.AttackEnemy:
                    // Each branch returns at once, so the cases need no break statements.
                    return AttackEnemyEvent.ReadEventData(reader);
				case HeroTurnEventType.CastSpell:
	                return CastSpellEvent.ReadEventData(reader);
	            case HeroTurnEventType.LoseTurn:
                    return LoseTurnEvent.ReadEventData(reader);
                case HeroTurnEventType.MovementStepCompleted:
                    return MovementStepCompletedEvent.ReadEventData(reader);
                case HeroTurnEventType.RollMovementCompleted:
                    return RollMovementCompletedEvent.ReadEventData(reader);
	            case HeroTurnEventType.RollMovementStarted:
		            return RollMovementStartedEvent.ReadEventData(reader);
				case HeroTurnEventType.SearchForSecretDoors:
                    return SearchForSecretDoorsEvent.ReadEventData(reader);
                case HeroTurnEventType.SearchForTraps:
                    return SearchForTrapsEvent.ReadEventData(reader);
                case HeroTurnEventType.SearchForTreasure:
                    return SearchForTreasureEvent.ReadEventData(reader);
                case HeroTurnEventType.TriggerFallingRockTrap:
                    return TriggerFallingRockTrapEvent.ReadEventData(reader);
                case HeroTurnEventType.TriggerPitTrap:
                    return TriggerPitTrapEvent.ReadEventData(reader);
                case HeroTurnEventType.TriggerSpearTrap:
	                return TriggerSpearTrapEvent.ReadEventData(reader);
	            case HeroTurnEventType.TurnStart:
		            return TurnStartEvent.ReadEventData(reader);
		        case HeroTurnEventType.DisarmFurnitureTraps:
			        return DisarmFurnitureTrapsEvent.ReadEventData(reader);
		        case HeroTurnEventType.ApproachingTrap:
			        return ApproachingTrapEvent.ReadEventData(reader);
		        case HeroTurnEventType.DisarmTrapAttempt:
			        return DisarmTrapAttemptEvent.ReadEventData(reader);
		        case HeroTurnEventType.JumpTrapAttempt:
			        return JumpTrapAttemptEvent.ReadEventData(reader);
		        case HeroTurnEventType.BreakSpell:
			        return BreakSpellEvent.ReadEventData(reader);
	        }
	        // Reached for a tag with no case: the caller gets null and nothing after the tag is
	        // read.
	        return null;
        }
    }
}
