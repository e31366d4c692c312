/*
 * Collects in Start the public static methods of CommandLine that carry the Cmd attribute. It then
 * answers prefix lookups over command names, file system entries, table IDs and caller-supplied
 * name lists, and hands command execution to the DeveloperConsole on the same GameObject. Instance
 * finds the component in the scene on first use and caches it. FindStartsWith, GetMethodInfo and
 * Execute rely on m_Methods and m_DeveloperConsole, so Start must have run before they are called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class CommandLine : MonoBehaviour
{
    static CommandLine gCommandLine;
    public static CommandLine Instance
    {
        get
        {
            // If no CommandLine exists in the scene the cache stays null, and every later access
            // searches the scene again.
            if (gCommandLine == null)
            {
                gCommandLine = FindObjectOfType<CommandLine>();
            }
            return gCommandLine;
        }
    }
    List<MethodInfo> m_Methods;
    DeveloperConsole m_DeveloperConsole;

    void Start()
    {
        // Without FlattenHierarchy, only static methods declared on CommandLine itself are
        // returned.
        MethodInfo[] methodInfos = typeof(CommandLine).GetMethods(BindingFlags.Static | BindingFlags.Public); //All are public
        m_Methods = new List<MethodInfo>();
        foreach (var item in methodInfos)
        {
            var atts = item.GetCustomAttributes(typeof(Cmd), false);
            if (atts.Length > 0)
            {
                m_Methods.Add(item);
            }
        }

        m_DeveloperConsole = GetComponent<DeveloperConsole>();
    }

    public List<string> FindStartsWith(string _s)
    {
        List<string> list = new List<string>();
        foreach (var item in m_Methods)
        {
            // Only the method name is lowercased, so the caller must pass a lowercase prefix; "Sp"
            // matches nothing, while "sp" matches a method named SpawnItem.
            if (item.Name.ToLower().StartsWith(_s))
            {
                list.Add(item.Name);
            }
        }
        return list;
    }

    public List<string> FindFileStartsWith(string _s)
    {
        // Splits the input into a directory part and a file-name prefix: "Saves/sl" gives file
        // "sl" and directory "Saves/", then lists entries matching "sl*". Input ending in a
        // separator gives an empty file name, so the whole input is the directory and the pattern
        // is "*".
        string file = Path.GetFileName(_s);
        if (file != string.Empty)
        {
            _s = _s.Substring(0, _s.Length - file.Length);
        }
        string[] files;
        try
        {
            // An input with no directory part searches the current working directory.
            if (_s == string.Empty)
            {
                files = Directory.GetFileSystemEntries(".", file + "*");
            }
            else
            {
                files = Directory.GetFileSystemEntries(_s, file + "*");
            }
        }
        catch (DirectoryNotFoundException)
        {
            // Only a missing directory yields an empty list; other IO or argument errors propagate
            // to the caller.
            return new List<string>();
        }
        
        List<string> list = new List<string>();
        foreach (var item in files)
        {
            list.Add(item);
        }
        return list;
    }

    public List<string> FindIDStartsWith(string _table, string _s)
    {
        // The table name is resolved as a type in the GridEditor namespace; an unknown name leaves
        // type null and the result empty.
        var type = System.Type.GetType("GridEditor." + _table);
        List<string> list = new List<string>();

        if(type!= null)
        {
            GEDataArrayBase gedab = GridEditor.TableManager.Instance.Get(type);
            var dbs = gedab.GetArray();
            // The prefix is lowercased but m_ID is compared as stored, so only IDs that start with
            // the lowercase form of the prefix are returned.
            var upId = _s.ToLower();
            foreach(var db in dbs)
            {
                // Every element of the table array is expected to derive from GEDataBase; any
                // other element makes this cast throw.
                var lgdb = (GridEditor.GEDataBase)db;
                if(lgdb.m_ID.StartsWith(upId))
                {
                    list.Add(lgdb.m_ID);
                }
            }
        }
        
        return list;
    }

    public List<string> FindEnumStartWith(string[] _ss, string _s)
    {
        List<string> list = new List<string>();
        foreach (var item in _ss)
        {
            // Case-sensitive, unlike FindStartsWith.
            if (item.StartsWith(_s))
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Exact, case-sensitive name match; with overloads only the first collected method is
    /// returned, and null when none matches.
    /// </summary>
    public MethodInfo GetMethodInfo(string _s)
    {
        foreach (var item in m_Methods)
        {
            if (item.Name == _s)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Always reports true; the console's handling of the call is not reflected in the result.
    /// </summary>
    public bool Execute(string _cmd, List<string> _arg)
    {
        string[] param = _arg.ToArray();
        m_DeveloperConsole.RunMethod(gameObject, this, _cmd, param, true);
        return true;
    }
}
