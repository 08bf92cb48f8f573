/*
 * Exports island layouts from the scene into a Lua source file, then quits the application. Start
 * builds a Lua table keyed by each IslandNode's name and fills its "owner" entry through
 * DumpIsland with the local transforms of that transform's children. It formats the table with the
 * Lua pprint module and writes it after a header ending in "return ", so loading the file yields
 * the table. Every table is created in the one LuaState opened in Start.
 */
using UnityEngine;
using LuaInterface;
using System.IO;
using System.Text;

public class ExportIsland : MonoBehaviour
{
	/// <summary>
	/// One exported island; name becomes its key in the written table.
	/// </summary>
	[System.Serializable]
    public struct IslandNode
    {
        public string name;
       
        public Transform owner;
        public Transform other;
    }

    public IslandNode[] islands;
    /// <summary>
    /// Relative path, so it resolves against the process working directory.
    /// </summary>
    public string filename = @"./Assets/Scripts/tmpl/island.lua";

    // Use this for initialization
    void Start()
    {
        LuaState _lua = new LuaState();
        _lua.Start();

        // Appends ./Assets/Scripts/?.lua to package.path, which the later require of core.pprint
        // also depends on. It returns a function giving id / 100 for a castle template whose
        // model_name matches, or nil if none does. pairs order is unspecified, so with several
        // matches any one may win.
        string func_get_castle = @"
            package.path = package.path .. ';./Assets/Scripts/?.lua'
            local castleTmpl = require 'tmpl.castle'

            return function(name)
                for id, tmpl in pairs(castleTmpl) do
                    if tmpl.model_name == name then
                        return id / 100
                    end
                end
            end
        ";

        // DoString returns the chunk's results; the first is the returned lookup function.
        LuaFunction GetCastleType = _lua.DoString(func_get_castle)[0] as LuaFunction;

        // Creates an empty table on the Lua stack and wraps it through a reference to it, so the
        // two calls must stay paired.
        _lua.LuaCreateTable(0, 0);
        LuaTable islandTable = new LuaTable(_lua.ToLuaRef(),_lua );

        for (int index = 0; index < islands.Length; index++)
        {
            _lua.LuaCreateTable(0, 0);
            LuaTable node = new LuaTable(_lua.ToLuaRef(), _lua);
            IslandNode island = islands[index];

            node["owner"] = DumpIsland(_lua, GetCastleType, island.owner);
            islandTable[island.name] = node;
        }

        DirectoryInfo dir = Directory.GetParent(filename);

        if (!dir.Exists)
        {
            Directory.CreateDirectory(dir.FullName);
        }

		// Resolved through the package.path extended by the snippet above.
		LuaTable  pprint = _lua.GetFunction( "require", true).Call( "core.pprint" )[0] as LuaTable;
		LuaTable defaults = pprint[ "defaults" ] as LuaTable;
		// Changes the module's shared defaults, so any later pformat call in this state also
		// indents by 4.
		defaults[ "indent" ] = 4;
		LuaFunction pformat = pprint[  "pformat" ] as LuaFunction;

        byte[] bytes =  Encoding.UTF8.GetBytes( pformat.Call( islandTable )[0] as string   );

        // The "return " prefix makes the formatted table the value the file yields when required.
        byte[] head = Encoding.UTF8.GetBytes("-- This file was auto generated, DON`T EDIT!\n--\n\nreturn ");

        // FileMode.Create truncates an existing file, so each export fully replaces the previous
        // one.
        FileStream stream = File.Open(filename, FileMode.Create);
        stream.Write(head, 0, head.Length );
        stream.Write(bytes, 0, bytes.Length);
        stream.Close();

        Debug.LogErrorFormat(@"[ExportIsland] island settings saved at {0}", filename);

        Application.Quit();
    }

    LuaTable DumpIsland(LuaState lua, LuaFunction GetCastleType, Transform island)
    {
        lua.LuaCreateTable(0, 0);
        LuaTable node = new LuaTable(lua.ToLuaRef(), lua);

        // Each direct child is one entry; grandchildren are not visited.
        for (int index = 0; index < island.transform.childCount; index++)
        {
            Transform child = island.transform.GetChild( index );

            // Children named with a leading dot are left out of the export.
            if (child.name.StartsWith("."))
            {
                continue;
            }

            lua.LuaCreateTable(0, 0);
            LuaTable castle = new LuaTable(lua.ToLuaRef(), lua);

            lua.LuaCreateTable(0, 0);
            LuaTable position = new LuaTable(lua.ToLuaRef(), lua);
            position["x"] = child.localPosition.x;
            position["y"] = child.localPosition.y;
            position["z"] = child.localPosition.z;

            lua.LuaCreateTable(0, 0);
            LuaTable euler = new LuaTable(lua.ToLuaRef(), lua);
            euler["x"] = child.localEulerAngles.x;
            euler["y"] = child.localEulerAngles.y;
            euler["z"] = child.localEulerAngles.z;

            lua.LuaCreateTable(0, 0);
            LuaTable scale = new LuaTable(lua.ToLuaRef(), lua);
            scale["x"] = child.localScale.x;
            scale["y"] = child.localScale.y;
            scale["z"] = child.localScale.z;

            castle["position"] = position;
            castle["euler"] = euler;
            castle["scale"] = scale;

            Debug.Log(child.name);
            // Keyed by child name, so a later sibling with the same name replaces an earlier one.
            node[child.name] = castle;
        }

        return node;
    }
}
