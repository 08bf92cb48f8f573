-- wrap.registry: the player's state as the server would send it.
local M = {}

M.player = {
    curServerTime = os.time(),
    newbee = false,
    gold = 1000,
    shield = 1,
    stamina = 30,
    richman = { name = "Rich Man", gold = 123456, icon = "" },
    region = 1,
    island = 1,
}

return M
