-- util.lang: texts shown by the triple game's UI. stamina gets the regen unit as {0} and the
-- countdown as {1}.
return {
    stamina = "+{0} stamina in {1}",
    boss = "Boss",
    pvp_10 = "Again",
    pvp_11 = "Challenge",
    pvp_16 = "Reward",
    pvp_17 = "Share",
    combom1 = "Missile ready!",
    combom2 = "Tap a block to fire",
}
