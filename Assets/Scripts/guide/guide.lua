-- guide.guide: the tutorial progress (the step NewbieGuide shows) and the Facebook dialog flag.
local M = { step = 1, facebookDialog = false }

function M.GetCurStep()
    return M.step
end

function M.nextStep()
    M.step = M.step + 1
end

function M.ShowFacebookDialog()
    M.facebookDialog = true
end

return M
