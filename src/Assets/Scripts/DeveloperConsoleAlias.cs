/*
 * Serializable pair of strings, an alias name and its value, both empty by default.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class DeveloperConsoleAlias
{
    public string aliasName = String.Empty;
    public string aliasValue = String.Empty;
}
