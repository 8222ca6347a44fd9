/*
 * Base for global values kept in two static registries, one keyed by string and one keyed by type,
 * each holding at most one entry per key. Update adds or overwrites the entry and returns it. Get
 * returns null when the key is missing, and Clear empties both registries. StateBehaviour tells
 * subclasses whether an update sets, adds or subtracts.
 */
using System;
using System.Collections.Generic;

public abstract class VariableState
{
    public string KEY { get; protected set; }

    public static Dictionary<string, VariableState> VariablesKeyBase { get; private set; } =
        new Dictionary<string, VariableState>();
    
    public static Dictionary<Type, VariableState> Variables { get; private set; } = new Dictionary<Type, VariableState>();

    public enum StateBehaviour
    {
        Set,
        Add,
        Mines
    }

    public static T Get<T>(string key) where T : VariableState
    {
        if (!VariablesKeyBase.ContainsKey(key))
        {
            return null;
        }

        // as T gives null rather than throwing when the key holds a different subclass.
        return VariablesKeyBase[key] as T;
    }

    public static T Update<T>(string key, T value) where T : VariableState
    {
        if (!VariablesKeyBase.ContainsKey(key))
        {
            VariablesKeyBase.Add(key, value);
        }
        else
        {
            VariablesKeyBase[key] = value;
        }

        return VariablesKeyBase[key] as T;
    }

    public static T Get<T>() where T : VariableState
    {
        if (!Variables.ContainsKey(typeof(T)))
        {
            return null;
        }

        return Variables[typeof(T)] as T;
    }

    public static T Update<T>(T value) where T : VariableState
    {
        if (Get<T>() == null)
        {
            Variables.Add(typeof(T), value);
        }
        else
        {
            Variables[typeof(T)] = value;
        }

        return Variables[typeof(T)] as T;
    }

    public static void Clear()
    {
        VariablesKeyBase.Clear();
        Variables.Clear();
    }
}
