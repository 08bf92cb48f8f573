/// <summary>
/// A message sent through the facade: its name, what it carries and an optional type.
/// </summary>
public interface IMessage {
    string Name { get; }
    object Body { get; }
    string Type { get; }
}
