-- facebook.init: FacebookControl hands every Facebook result here; the module keeps them.
local log = require "core.log"

local M = { initialized = false, loggedIn = false, loading = false, waiting = false, shares = 0 }

local function setPlayer(initialized, loggedIn, fid, name, icon)
    M.initialized, M.loggedIn = initialized, loggedIn
    M.fid, M.name, M.icon = fid, name, icon
end

M.reConnect = setPlayer
M.setPlayerInfo = setPlayer

function M.ShowLoading() M.loading = true end
function M.HideLoading() M.loading = false end
function M.WaitFb() M.waiting = true end

function M.initCallback(initialized, loggedIn)
    M.initialized, M.loggedIn = initialized, loggedIn
end

-- message and status ("cancel" when cancelled) tell a failure; a login gives fid, name, icon.
function M.loginCallback(message, status, fid, name, icon)
    M.waiting = false
    M.loginMessage, M.loginStatus = message, status
    if fid ~= nil then
        M.loggedIn, M.fid, M.name, M.icon = true, fid, name, icon
    end
end

function M.ShareSuc() M.shares = M.shares + 1 end

function M.showDebuginfo(info)
    M.debugInfo = info
    log.debug(info)
end

-- The ids of the friends who invited the player.
function M.InviteSuc(ids) M.inviters = ids end

-- friends: a table keyed by friend id ({name, id, url}), or "" on failure; count: total_count.
function M.getFriendsListBack(friends, count)
    M.friends, M.friendCount = friends, count
end

-- invitable: a list of {name, id, url}, or "" on failure.
function M.getInviteFriendsBack(invitable) M.invitable = invitable end

function M.inviteFriendsCallback(request) M.inviteRequest = request end

return M
