/*
 * Gives behaviours short access to the AppFacade singleton and its managers. Each property asks
 * the facade by name on every read, so nothing is cached, and a manager not yet added under that
 * name reads as null.
 */
using UnityEngine;
using LuaFramework;

/// <summary>
/// Gives behaviours the facade and the managers, looked up in the facade.
/// </summary>
public class Base : MonoBehaviour {
    protected AppFacade facade {
        get { return AppFacade.Instance; }
    }

    protected LuaManager LuaManager {
        get { return facade.GetManager<LuaManager>("LuaManager"); }
    }

    protected ResourceManager ResManager {
        get { return facade.GetManager<ResourceManager>("ResourceManager"); }
    }

    protected NetworkManager NetManager {
        get { return facade.GetManager<NetworkManager>("NetworkManager"); }
    }

    protected SoundManager SoundManager {
        get { return facade.GetManager<SoundManager>("SoundManager"); }
    }

    protected ThreadManager ThreadManager {
        get { return facade.GetManager<ThreadManager>("ThreadManager"); }
    }
}
