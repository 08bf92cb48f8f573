-- core.pprint: a small replacement for the outside pprint library. pformat(value) gives a readable
-- Lua literal (keys sorted, defaults.indent spaces a level) that loads back.
local M = { defaults = { indent = 2 } }

local keywords = {}
for w in ("and break do else elseif end false for function goto if in local nil not or repeat return then true until while"):gmatch("%a+") do
    keywords[w] = true
end

local function scalar(v)
    if type(v) == "string" then return (string.format("%q", v):gsub("\\\n", "\\n")) end
    if math.type(v) == "float" then
        local s = string.format("%.14g", v)
        return tonumber(s) == v and s or string.format("%.17g", v)
    end
    return tostring(v)
end

local function format(v, depth)
    if type(v) ~= "table" then return scalar(v) end
    local keys = {}
    for k in pairs(v) do keys[#keys + 1] = k end
    if #keys == 0 then return "{}" end
    table.sort(keys)
    local step = M.defaults.indent
    local lines = {}
    for _, k in ipairs(keys) do
        local key = "[" .. scalar(k) .. "]"
        if type(k) == "string" and k:match("^[%a_][%w_]*$") and not keywords[k] then key = k end
        lines[#lines + 1] = string.rep(" ", step * (depth + 1)) .. key .. " = " .. format(v[k], depth + 1) .. ","
    end
    return "{\n" .. table.concat(lines, "\n") .. "\n" .. string.rep(" ", step * depth) .. "}"
end

function M.pformat(value)
    return format(value, 0)
end

return M
