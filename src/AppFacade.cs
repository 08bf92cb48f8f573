/// <summary>
/// The game's facade. StartUp runs StartUpCommand, which creates the managers.
/// </summary>
public class AppFacade : Facade {
    private static AppFacade instance;

    public static AppFacade Instance {
        get {
            if (instance == null) {
                instance = new AppFacade();
            }
            return instance;
        }
    }

    public void StartUp() {
        RegisterCommand("StartUp", typeof(StartUpCommand));
        SendMessageCommand("StartUp");
    }
}
