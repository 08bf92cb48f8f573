-- ui.PVP: joining PVP goes through the server, not in this project; RestartJoinPVP counts requests.
local M = { joinRequests = 0 }

function M.RestartJoinPVP()
    M.joinRequests = M.joinRequests + 1
end

return M
