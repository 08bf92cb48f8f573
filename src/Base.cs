using UnityEngine;
using LuaFramework;

/// <summary>
/// Gives behaviours the facade and the managers, fetched from the facade on first use.
/// </summary>
public class Base : MonoBehaviour {
    private LuaManager m_LuaMgr;
    private ResourceManager m_ResMgr;
    private NetworkManager m_NetMgr;
    private SoundManager m_SoundMgr;
    private ThreadManager m_ThreadMgr;

    protected AppFacade facade {
        get { return AppFacade.Instance; }
    }

    protected LuaManager LuaManager {
        get {
            if (m_LuaMgr == null) {
                m_LuaMgr = facade.GetManager<LuaManager>("LuaManager");
            }
            return m_LuaMgr;
        }
    }

    protected ResourceManager ResManager {
        get {
            if (m_ResMgr == null) {
                m_ResMgr = facade.GetManager<ResourceManager>("ResourceManager");
            }
            return m_ResMgr;
        }
    }

    protected NetworkManager NetManager {
        get {
            if (m_NetMgr == null) {
                m_NetMgr = facade.GetManager<NetworkManager>("NetworkManager");
            }
            return m_NetMgr;
        }
    }

    protected SoundManager SoundManager {
        get {
            if (m_SoundMgr == null) {
                m_SoundMgr = facade.GetManager<SoundManager>("SoundManager");
            }
            return m_SoundMgr;
        }
    }

    protected ThreadManager ThreadManager {
        get {
            if (m_ThreadMgr == null) {
                m_ThreadMgr = facade.GetManager<ThreadManager>("ThreadManager");
            }
            return m_ThreadMgr;
        }
    }
}
