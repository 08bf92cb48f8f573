-- core.pprint: a small replacement for the outside pprint library. pformat(value[, options])
-- gives a readable Lua literal (keys sorted) that loads back; options.indent overrides
-- defaults.indent.
local M = { defaults = { indent = 2 } }

local keywords = {}
for w in ("and break do else elseif end false for function goto if in local nil not or repeat return then true until while"):gmatch("%a+") do
    keywords[w] = true
end

local function keyLess(a, b)
    local ta, tb = type(a), type(b)
    if ta ~= tb then return ta < tb end
    if ta == "number" or ta == "string" then return a < b end
    return tostring(a) < tostring(b)
end

local function scalar(v)
    if type(v) == "string" then return (string.format("%q", v):gsub("\\\n", "\\n")) end
    if math.type(v) == "float" then
        if v ~= v or v == math.huge or v == -math.huge then
            return v ~= v and "0/0" or (v > 0 and "math.huge" or "-math.huge")
        end
        local s = string.format("%.14g", v)
        if tonumber(s) ~= v then s = string.format("%.17g", v) end
        return s
    end
    return tostring(v)
end

local function format(v, step, depth)
    if type(v) ~= "table" then return scalar(v) end
    local keys = {}
    for k in pairs(v) do keys[#keys + 1] = k end
    if #keys == 0 then return "{}" end
    table.sort(keys, keyLess)
    local pad = string.rep(" ", step * (depth + 1))
    local lines = {}
    for _, k in ipairs(keys) do
        local key
        if type(k) == "string" and k:match("^[%a_][%w_]*$") and not keywords[k] then
            key = k
        else
            key = "[" .. scalar(k) .. "]"
        end
        lines[#lines + 1] = pad .. key .. " = " .. format(v[k], step, depth + 1) .. ","
    end
    return "{\n" .. table.concat(lines, "\n") .. "\n" .. string.rep(" ", step * depth) .. "}"
end

function M.pformat(value, options)
    local step = (options and options.indent) or M.defaults.indent
    return format(value, step, 0)
end

return M
