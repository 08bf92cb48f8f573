-- core.log: debug lines appended to <logDir>/game.log once init has called start(logDir).
local M = {}

function M.start(dir)
    M.path = dir .. "/game.log"
end

function M.debug(msg)
    local line = os.date("%Y-%m-%d %H:%M:%S ") .. tostring(msg)
    if M.path ~= nil then
        local f = io.open(M.path, "a")
        f:write(line, "\n")
        f:close()
    end
end

return M
