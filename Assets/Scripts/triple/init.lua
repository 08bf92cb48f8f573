-- triple.init: the triple game's tutorial steps and monsters.
local M = { bornRequests = 0 }

-- Tutorial steps. board: block types row by row (y = 1..7, x = 1..7); cells are coded x*10+y;
-- blocks: types of the new blocks that drop in; type: NewbieType (1 one step, 2 open box,
-- 3 move block). Swapping 31 and 32 lines up three blue blocks in the first row.
local newbie = {
    {
        id = 1,
        type = 1,
        board = {
            1, 1, 6, 2, 2, 3, 4,
            6, 1, 1, 3, 4, 5, 6,
            2, 3, 4, 5, 6, 1, 2,
            4, 5, 6, 1, 2, 3, 4,
            6, 1, 2, 3, 4, 5, 6,
            2, 3, 4, 5, 6, 1, 2,
            4, 5, 6, 1, 2, 3, 4,
        },
        blocks = { 2, 3, 4 },
        start = 31,
        stop = 32,
        mask_list = { 11, 21, 31, 32 },
        guide_list = { 32, 31 },
        score = 30,
    },
    -- The hand shows the way along guide_list.
    { id = 2, type = 3, board = {}, blocks = {}, start = 41, stop = 42, mask_list = {},
      guide_list = { 41, 42, 52 }, score = 0 },
}

local monsters = {
    normal = { id = 1, boxModel = "prefabs/triple_game/Box", score = 100, ttl = 0,
               model = "prefabs/triple_game/Monster", count = 1, isBoss = false },
    boss = { id = 2, boxModel = "prefabs/triple_game/Box", score = 500, ttl = 120,
             model = "prefabs/triple_game/Monster", count = 3, isBoss = true },
}

function M.GetNewbieConfig()
    return newbie
end

function M.GetMonsterConfig(isBoss)
    return isBoss and monsters.boss or monsters.normal
end

-- A boss ran out of time: the server would send the next one; the request is counted.
function M.RequestBornMonster()
    M.bornRequests = M.bornRequests + 1
end

return M
