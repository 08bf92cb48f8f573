-- ui.shop: the shop panel is not in this project; SetActive records its visibility.
local M = { visible = false }

function M.SetActive(visible)
    M.visible = visible
end

return M
