-- tmpl.prog: island progress, keyed by the id Logic.GetMonsterBoxConfigID gives (region 1, island 1
-- in wrap.registry); ghost_bids lists the monsters of a monster box wave.
return {
    [101] = { ghost_bids = { 1, 2, 3 } },
}
