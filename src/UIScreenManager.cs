using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The newer screens, known by their objects' names: one screen is on view at a time, the screen blocker and the
/// message dialog stand over it, and the back key goes to the screen on top.
/// </summary>
public class UIScreenManager : MonoBehaviour
{
    public class UIScreen : MonoBehaviour
    {
        /// <summary>Every screen is up when the scene starts; all but the screen on view step aside.</summary>
        protected virtual void Start()
        {
            if (!UIScreenManager.Instance.IsUp(this))
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>Puts this screen on view in place of the current one, or over it for the blocker and the dialog.</summary>
        public virtual void Show()
        {
            UIScreenManager.Instance.PutOnView(this);
        }

        /// <summary>Returns to the screen this one was opened from, if this one is still on view.</summary>
        public virtual void OnBack()
        {
            UIScreenManager.Instance.GoBack(this);
        }
    }

    private static readonly string[] OVERLAYS = { "MessageDialog", "ScreenBlocker" };

    /// <summary>The first screen is on view at the start.</summary>
    [SerializeField] private UIScreen[] screens;
    private UIScreen current;
    private readonly List<UIScreen> history = new List<UIScreen>();

    public static UIScreenManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        current = screens[0];
    }

    private void OnEnable()
    {
        BackButtonActionManager.Instance.RegisterBackAction(OnBackKey);
    }

    private void OnDisable()
    {
        if (BackButtonActionManager.Instance != null)
        {
            BackButtonActionManager.Instance.PopAction(OnBackKey);
        }
    }

    public void Show(string name)
    {
        Find(name).Show();
    }

    public void Hide(string name)
    {
        Find(name).gameObject.SetActive(false);
    }

    public T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    private UIScreen Find(string name)
    {
        return System.Array.Find(screens, s => s.name == name);
    }

    private bool IsUp(UIScreen screen)
    {
        return screen == current || System.Array.IndexOf(OVERLAYS, screen.name) >= 0;
    }

    /// <summary>A screen already in the history is returned to (the history is cut back to it); any other is remembered after the current one.</summary>
    private void PutOnView(UIScreen screen)
    {
        if (IsUp(screen))
        {
            screen.gameObject.SetActive(true);
            return;
        }
        int index = history.IndexOf(screen);
        if (index >= 0)
        {
            history.RemoveRange(index, history.Count - index);
        }
        else
        {
            history.Add(current);
        }
        UIScreen previous = current;
        current = screen;
        previous.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
    }

    private void GoBack(UIScreen screen)
    {
        if (screen == current && history.Count > 0)
        {
            PutOnView(history[history.Count - 1]);
        }
    }

    /// <summary>The back key, when no older screen has claimed it, goes to the dialog, the blocker or the screen on view.</summary>
    private void OnBackKey()
    {
        foreach (string overlay in OVERLAYS)
        {
            UIScreen screen = Find(overlay);
            if (screen.gameObject.activeSelf)
            {
                screen.OnBack();
                return;
            }
        }
        current.OnBack();
    }
}
