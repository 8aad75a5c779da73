using UnityEngine;
using System.Collections.Generic;

/// <summary>Keeps the values that the screens' bound labels show, by key.</summary>
public class UIDataManager : MonoBehaviour
{
    private readonly SortedDictionary<string, string> values = new SortedDictionary<string, string>();

    public static UIDataManager Instance { get; private set; }

    public IDictionary<string, string> Values
    {
        get { return values; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeValue(string key, string value)
    {
        values[key] = value;
    }
}
