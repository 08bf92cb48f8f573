/// <summary>
/// The message the facade hands to commands and views.
/// </summary>
public class Message : IMessage {
    public Message(string name, object body = null, string type = null) {
        Name = name;
        Body = body;
        Type = type;
    }

    public string Name { get; private set; }
    public object Body { get; private set; }
    public string Type { get; private set; }
}
