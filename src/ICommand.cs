/// <summary>
/// Contract for a command that acts on an IMessage passed to Execute.
/// </summary>
public interface ICommand
{
	void Execute(IMessage message);
}
