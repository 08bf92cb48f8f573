-- tmpl.castle: castle templates; ExportIsland maps a model_name to its id / 100.
return {
    [100] = { model_name = "castle_1" },
    [200] = { model_name = "castle_2" },
    [300] = { model_name = "castle_3" },
}
