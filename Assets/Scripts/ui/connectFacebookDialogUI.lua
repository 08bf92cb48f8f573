-- ui.connectFacebookDialogUI: the dialog is not in this project; ShowAfterDialog records it is shown.
local M = { visible = false }

function M.ShowAfterDialog()
    M.visible = true
end

return M
