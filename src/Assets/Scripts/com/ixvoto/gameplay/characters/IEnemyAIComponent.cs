/*
 * Exposes the action distance an enemy AI component requires.
 */
namespace com.ixvoto.gameplay.characters
{
    public interface IEnemyAIComponent
    {
        ActionDistance RequiredActionDistance { get; }
    }
}
