/*
 * The back key runs only the newest registered action, checked each frame, so the registrations
 * act as a stack kept by RegisterBackAction and PopAction. Running an action does not remove it,
 * so whoever registered it must pop it when done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>The back key runs the action registered last that is still registered.</summary>
public class BackButtonActionManager : MonoBehaviour
{
    /// <summary>
    /// The newest registration is the last element, which is the one Update calls.
    /// </summary>
    private readonly List<Action> actions = new List<Action>();

    public static BackButtonActionManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void RegisterBackAction(Action action)
    {
        actions.Add(action);
    }

    public void PopAction(Action action)
    {
        // When a delegate was registered twice, only its newest copy is removed; a delegate never
        // registered is ignored.
        int index = actions.LastIndexOf(action);
        if (index >= 0)
        {
            actions.RemoveAt(index);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && actions.Count > 0)
        {
            actions[actions.Count - 1]();
        }
    }
}
