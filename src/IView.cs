/// <summary>
/// Contract for a view that is handed an IMessage through OnMessage.
/// </summary>
public interface IView
{
	void OnMessage (IMessage message);
}
