-- ui.settings: GetPushTags gives the push tags JPushBehaviour sets when the app pauses.
local M = { pushTags = "event,notice" }

function M.GetPushTags()
    return M.pushTags
end

return M
