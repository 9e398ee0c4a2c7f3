/// <summary>
/// One kind of news ticker item. Type names the class, Body carries its details and Description
/// is the text a player reads.
/// </summary>
public interface NewsDescriptor
{
    string Type { get; }

    string Body { get; }

    string Description { get; }
}
