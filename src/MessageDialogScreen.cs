using UnityEngine;
using System;

/// <summary>A message over the screen on view, with an Ok button or Yes and No buttons.</summary>
public class MessageDialogScreen : UIScreenManager.UIScreen
{
    [SerializeField] private UILabel messageLabel;
    [SerializeField] private GameObject okButton;
    [SerializeField] private GameObject yesButton;
    [SerializeField] private GameObject noButton;

    private Action onYes;

    public void SetOk(string text)
    {
        Open(text, null);
    }

    public void SetYesNo(string text, Action onYes)
    {
        Open(text, onYes);
    }

    private void Open(string text, Action yesAction)
    {
        messageLabel.text = text;
        onYes = yesAction;
        // Ok is shown alone when there is no yes action; otherwise Yes and No are shown.
        okButton.SetActive(yesAction == null);
        yesButton.SetActive(yesAction != null);
        noButton.SetActive(yesAction != null);
        Show();
    }

    public void Ok()
    {
        Close();
    }

    public void Yes()
    {
        // The action is kept before Close clears onYes. It runs after the dialog is closed, so a
        // dialog it opens stays open.
        Action action = onYes;
        Close();
        action();
    }

    public void No()
    {
        Close();
    }

    public override void OnBack()
    {
        Close();
    }

    private void Close()
    {
        onYes = null;
        // Closing only hides the object; it doesn't go through Show's counterpart.
        gameObject.SetActive(false);
    }
}
