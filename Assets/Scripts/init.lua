-- init: run by GameManager.OnInitialize through `loadfile "init"` with the data, log and var folders.
local dataPath, logDir, varDir = ...

-- The folders are kept in the global `app` for the other modules.
app = { dataPath = dataPath, logDir = logDir, varDir = varDir }

require("core.log").start(logDir)

-- ResourcePreLoader registers CallLuaUtil's GetPreLoadPathList when it is created; asking for the
-- list makes it hand the paths to ui.launch.preloadResource.
ResourcePreLoader.GetInstance()
CallLuaUtil.GetInstance().GetPreLoadPathList({})

-- The push object receives the table whose functions it calls on a notification; the last
-- messages stay in it.
app.jpush = {
    recvNotification = function(msg) app.jpush.received = msg end,
    openNotification = function(msg) app.jpush.opened = msg end,
}
local pushObject = UnityEngine.GameObject.FindGameObjectWithTag("JPush")
if pushObject ~= nil then
    pushObject:GetComponent(typeof(JPush.JPushBehaviour)):Initiate(app.jpush)
end
