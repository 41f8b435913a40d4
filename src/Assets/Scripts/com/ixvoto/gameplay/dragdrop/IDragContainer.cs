namespace com.ixvoto.gameplay.dragdrop
{
    /// <summary>
    /// Both a source and a destination of dragged items.
    /// </summary>
    public interface IDragContainer<T> : IDragDestination<T>, IDragSource<T> where T : class
    {
    }
}
