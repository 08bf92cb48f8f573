-- ui.sceneManager: the island scene is not in this project; TripleToIsland records the switch.
local M = { scene = "triple" }

function M.TripleToIsland()
    M.scene = "island"
end

return M
