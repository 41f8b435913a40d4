/*
 * Records a spell cast by a hero, holding the target object and the spell's ID, and writes and
 * reads both for Mirror in a fixed order: target first, then ID.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class CastSpellEvent : HeroTurnEvent
    {
	    private GameObject target;
	    private string spellId;

	    public CastSpellEvent(GameObject target, string spellId)
	    {
		    eventType = HeroTurnEventType.CastSpell;

		    this.target = target;
		    this.spellId = spellId;
	    }

	    public GameObject Target
	    {
		    get
		    {
			    return target;
		    }
	    }
	    public string SpellId
	    {
		    get
		    {
			    return spellId;
		    }
	    }

	    /// <summary>
	    /// Called by the shared reader once the type tag has been read; it reads the target and
	    /// then the spell ID, the same order the writer uses.
	    /// </summary>
	    internal static HeroTurnEvent ReadEventData(NetworkReader reader)
	    {
		    var target = reader.ReadGameObject();
		    var spellId = reader.ReadString();
		    return new CastSpellEvent(target, spellId);
	    }

	    internal static void WriteEventData(NetworkWriter writer, CastSpellEvent castSpellEvent)
	    {
		    writer.WriteGameObject(castSpellEvent.target);
		    writer.WriteString(castSpellEvent.spellId);
	    }
    }
}
