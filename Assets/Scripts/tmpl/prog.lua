-- tmpl.prog: island progress, keyed by the id Logic.GetMonsterBoxConfigID gives; ghost_bids
-- lists the monsters of a monster box wave.
return {
    [101] = { ghost_bids = { 1, 2, 3 } },
    [102] = { ghost_bids = { 1, 2, 3, 4 } },
}
