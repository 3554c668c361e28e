/*
 * Stores typed player settings in Unity PlayerPrefs, one entry per ConfigItem. Each getter and
 * setter first asserts that the item's declared type, looked up in _configItemDataTypes by the
 * item's integer value, matches the accessor, then reads or writes under the item's enum name.
 * Bools are kept as PlayerPrefs ints.
 */
using System;
using UnityEngine;

public class ConfigSystem : Singleton<ConfigSystem>
{
    /// <summary>
    /// The type table is indexed by (int)ConfigItem, so it needs exactly one entry per item in enum
    /// order, and adding an item means adding its type at the same position.
    /// </summary>
    public ConfigSystem()
    {
        DebugEx.Assert(_configItemDataTypes.Length == (int)ConfigItem.Count);
    }
    #region Public Interfaces
    public bool GetBool(ConfigItem configItem, bool defaultValue = false)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.Bool);
        // Any stored nonzero int reads as true, not just 1. The default is converted the same way,
        // so a missing key returns defaultValue unchanged.
        return (PlayerPrefs.GetInt(_GetKey(configItem), defaultValue ? 1 : 0) != 0);
    }

    public void SetBool(ConfigItem configItem, bool value)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.Bool);
        PlayerPrefs.SetInt(_GetKey(configItem), value ? 1 : 0);
    }

    public int GetInt(ConfigItem configItem, int defaultValue = 0)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.Int);
        return (PlayerPrefs.GetInt(_GetKey(configItem), defaultValue));
    }

    public void SetInt(ConfigItem configItem, int value)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.Int);
        PlayerPrefs.SetInt(_GetKey(configItem), value);
    }

    public float GetFloat(ConfigItem configItem, float defaultValue = 0.0f)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.Float);
        return (PlayerPrefs.GetFloat(_GetKey(configItem), defaultValue));
    }

    public void SetFloat(ConfigItem configItem, float value)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.Float);
        PlayerPrefs.SetFloat(_GetKey(configItem), value);
    }
    
    public string GetString(ConfigItem configItem, string defaultValue = "")
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.String);
        return (PlayerPrefs.GetString(_GetKey(configItem), defaultValue));
    }
    
    public void SetString(ConfigItem configItem, string value)
    {
        DebugEx.Assert(_configItemDataTypes[(int)configItem] == DataType.String);
        PlayerPrefs.SetString(_GetKey(configItem), value);
    }
    #endregion // Public Interfaces

    #region Private Members
    private enum DataType :int
    {
        Unknown = 0,
        Bool,
        Int,
        Float,
        String
    }
    /// <summary>
    /// Position i is the type of the ConfigItem whose value is i. Index 0 is Unknown, so an item
    /// with value 0 fails every accessor's assertion.
    /// </summary>
    private readonly DataType[] _configItemDataTypes = new DataType[]
    {
        DataType.Unknown,
        DataType.String,
        DataType.Int,
        DataType.Bool,
        DataType.Float
    };
    /// <summary>
    /// The key is the enum member's name, so renaming a member loses its saved value, while
    /// reordering members keeps it.
    /// </summary>
    private string _GetKey(ConfigItem configItem)
    {
        return configItem.ToString();
    }
    #endregion // Private Members
}
