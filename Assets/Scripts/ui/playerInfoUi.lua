-- ui.playerInfoUi: the stamina countdown text and the remote portrait images.
local registry = require "wrap.registry"
local etc = require "tmpl.etc"

local M = {}

-- Time left to the next stamina regen as "mm:ss", or nil when stamina is full.
function M.GetStCutdown()
    local player = registry.player
    if player.stamina >= etc.stamina_max then return nil end
    local interval = etc.stamina_regen.normal.interval
    local left = interval - player.curServerTime % interval
    return string.format("%02d:%02d", left // 60, left % 60)
end

-- Shows url ("male", "female" or a web address) on the CircleImage at path, through one
-- AsyncImageDownload component kept on its own object.
function M.DownloadImage(url, path, isFromParent)
    local go = UnityEngine.GameObject.Find("AsyncImageDownload")
    if go == nil then
        go = UnityEngine.GameObject.New("AsyncImageDownload")
        UnityEngine.Object.DontDestroyOnLoad(go)
        go:AddComponent(typeof(ixteria.AsyncImageDownload))
    end
    go:GetComponent(typeof(ixteria.AsyncImageDownload)):SetAsyncImage(url, path, isFromParent == true)
end

return M
