-- ui.launch: preloadResource receives ResourcePreLoader's paths and loads each one.
local M = { preloaded = {} }

function M.preloadResource(list)
    for i = 1, #list do
        M.preloaded[list[i]] = UnityEngine.Resources.Load(list[i])
    end
end

return M
