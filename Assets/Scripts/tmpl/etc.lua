-- tmpl.etc: stamina settings. stamina_regen gives the stamina won (regen_unit) every interval
-- seconds; stamina_rate lists the stamina ranges (min..max, both inclusive) with their play rate
-- and the text shown on the stamina bar.
return {
    stamina_max = 50,
    stamina_regen = {
        normal = { regen_unit = 1, interval = 300 },
        vip = { regen_unit = 2, interval = 300 },
    },
    stamina_rate = {
        { min = 0, max = 50, rate = 1, content = "" },
        { min = 51, max = 200, rate = 2, content = "x2" },
        { min = 201, max = 99999999, rate = 3, content = "x3" },
    },
}
