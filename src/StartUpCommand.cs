using UnityEngine;
using LuaFramework;

/// <summary>
/// Creates the "GameManager" object with every manager on it, each registered with the facade
/// under its class name. GameManager comes last: its Start finds the others ready.
/// </summary>
public class StartUpCommand : ICommand {
    public void Execute(IMessage message) {
        GameObject go = new GameObject("GameManager");
        AppFacade facade = AppFacade.Instance;
        facade.AddManager("LuaManager", go.AddComponent<LuaManager>());
        facade.AddManager("SoundManager", go.AddComponent<SoundManager>());
        facade.AddManager("NetworkManager", go.AddComponent<NetworkManager>());
        facade.AddManager("ResourceManager", go.AddComponent<ResourceManager>());
        facade.AddManager("ThreadManager", go.AddComponent<ThreadManager>());
        facade.AddManager("GameManager", go.AddComponent<GameManager>());
    }
}
