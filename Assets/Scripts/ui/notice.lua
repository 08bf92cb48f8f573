-- ui.notice: the notice panel is not in this project; Init only records that it ran.
local M = { initialized = false }

function M.Init()
    M.initialized = true
end

return M
