namespace StruOM
{
    /// <summary>
    /// Identity of a model object: a Guid (a new one unless set) and a name.
    /// </summary>
    public class Id
    {
        public Guid Guid { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
    }

    /// <summary>
    /// A model object that has an <see cref="StruOM.Id"/>.
    /// </summary>
    public interface IdElement
    {
        Id Id { get; set; }
    }
}
