using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The in-game developer console (development builds): toggled with a key, prints output lines and runs
// typed commands through CommandLine, with aliases that stand for whole command lines.
public class DeveloperConsole : MonoBehaviour
{
    public KeyCode m_ToggleKey = KeyCode.BackQuote;
    public Transform m_ConsoleRoot;
    public Text m_OutputText;
    public InputField m_InputField;
    public int m_MaxLines = 200;
    public List<DeveloperConsoleAlias> m_Aliases = new List<DeveloperConsoleAlias>();

    [NonSerialized]
    public bool showing;
    [NonSerialized]
    public List<string> m_Lines = new List<string>();

    private void Awake()
    {
        if (m_InputField)
        {
            m_InputField.onEndEdit.AddListener(Submit);
        }
        SetShowing(false);
    }

    private void Update()
    {
        if (FTKVersion.Instance && FTKVersion.Instance.m_IsDevelopment && Input.GetKeyDown(m_ToggleKey))
        {
            SetShowing(!showing);
        }
    }

    public void SetShowing(bool _show)
    {
        showing = _show;
        if (m_ConsoleRoot)
        {
            m_ConsoleRoot.gameObject.SetActive(_show);
        }
        if (m_InputField)
        {
            if (_show)
            {
                m_InputField.ActivateInputField();
            }
            else
            {
                m_InputField.DeactivateInputField();
            }
        }
    }

    public void PrintToConsole(string _s)
    {
        foreach (string line in _s.Split('\n'))
        {
            m_Lines.Add(line);
        }
        while (m_Lines.Count > m_MaxLines)
        {
            m_Lines.RemoveAt(0);
        }
        if (m_OutputText)
        {
            m_OutputText.text = string.Join("\n", m_Lines);
        }
    }

    public void Submit(string _line)
    {
        if (string.IsNullOrEmpty(_line) || !showing || (EventSystem.current != null && EventSystem.current.alreadySelecting))
        {
            return;
        }
        PrintToConsole("> " + _line);
        ExecuteLine(_line);
        if (m_InputField)
        {
            m_InputField.text = string.Empty;
            m_InputField.ActivateInputField();
        }
    }

    // Runs one typed line; an alias name as first word stands for its value (commands split by ';').
    public void ExecuteLine(string _line)
    {
        foreach (string command in _line.Split(';'))
        {
            List<string> words = SplitWords(command);
            if (words.Count == 0)
            {
                continue;
            }
            DeveloperConsoleAlias alias = m_Aliases.Find(a => a.aliasName == words[0]);
            if (alias != null)
            {
                ExecuteLine(alias.aliasValue);
                continue;
            }
            string cmd = words[0];
            words.RemoveAt(0);
            CommandLine.Instance.Execute(cmd, words);
        }
    }

    private static List<string> SplitWords(string _s)
    {
        List<string> words = new List<string>();
        string current = string.Empty;
        bool quoted = false;
        bool any = false;
        foreach (char c in _s)
        {
            if (c == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any)
                {
                    words.Add(current);
                }
                current = string.Empty;
                any = false;
            }
            else
            {
                current += c;
                any = true;
            }
        }
        if (any)
        {
            words.Add(current);
        }
        return words;
    }

    // Calls the method named _method on _target (static ones when _isStatic, else also on the other
    // components of _go) with the typed arguments converted to its parameter types.
    public bool RunMethod(GameObject _go, Component _target, string _method, string[] _params, bool _isStatic)
    {
        List<Component> targets = new List<Component> { _target };
        if (!_isStatic && _go)
        {
            foreach (Component c in _go.GetComponents<Component>())
            {
                if (c != _target)
                {
                    targets.Add(c);
                }
            }
        }
        BindingFlags flags = BindingFlags.Public | (_isStatic ? BindingFlags.Static : BindingFlags.Instance);
        foreach (Component target in targets)
        {
            foreach (MethodInfo mi in target.GetType().GetMethods(flags))
            {
                if (!string.Equals(mi.Name, _method, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                object[] args;
                if (!ConvertArguments(mi.GetParameters(), _params, out args))
                {
                    continue;
                }
                try
                {
                    object result = mi.Invoke(_isStatic ? null : target, args);
                    if (mi.ReturnType != typeof(void))
                    {
                        PrintToConsole(result == null ? "null" : result.ToString());
                    }
                }
                catch (TargetInvocationException e)
                {
                    PrintToConsole("Error: " + e.InnerException.Message);
                }
                return true;
            }
        }
        PrintToConsole("Unknown command or arguments: " + _method);
        return false;
    }

    private static bool ConvertArguments(ParameterInfo[] _pis, string[] _params, out object[] _args)
    {
        _args = new object[_pis.Length];
        if (_params.Length > _pis.Length)
        {
            return false;
        }
        for (int i = 0; i < _pis.Length; i++)
        {
            if (i >= _params.Length)
            {
                if (!_pis[i].IsOptional)
                {
                    return false;
                }
                _args[i] = _pis[i].DefaultValue;
                continue;
            }
            Type t = _pis[i].ParameterType;
            try
            {
                if (t == typeof(string))
                {
                    _args[i] = _params[i];
                }
                else if (t.IsEnum)
                {
                    _args[i] = Enum.Parse(t, _params[i], true);
                }
                else if (t == typeof(bool))
                {
                    _args[i] = _params[i] == "1" || (_params[i] != "0" && bool.Parse(_params[i]));
                }
                else
                {
                    _args[i] = Convert.ChangeType(_params[i], t, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        return true;
    }
}
