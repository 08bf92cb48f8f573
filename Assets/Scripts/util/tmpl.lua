-- util.tmpl: GetGuestIcon gives a user's portrait url, or "male" when the user has none.
local M = {}

function M.GetGuestIcon(user)
    if user ~= nil and user.icon ~= nil and user.icon ~= "" then
        return user.icon
    end
    return "male"
end

return M
