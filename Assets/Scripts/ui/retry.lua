-- ui.retry: GameManager calls AppResumeCheck when the app resumes; it counts the checks.
local M = { resumeChecks = 0 }

function M.AppResumeCheck()
    M.resumeChecks = M.resumeChecks + 1
end

return M
