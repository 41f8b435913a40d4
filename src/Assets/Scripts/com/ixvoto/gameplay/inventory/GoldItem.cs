namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// What is dragged when a hero's gold is given to another hero.
    /// </summary>
    public class GoldItem
    {
    }
}
