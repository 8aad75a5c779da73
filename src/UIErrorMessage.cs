using UnityEngine;

/// <summary>The older screens' shared error pop-up; its button and the back key close it.</summary>
public class UIErrorMessage : MonoBehaviour
{
    [SerializeField] private UILabel label;

    public void SetLabel(string text)
    {
        label.text = text;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        BackButtonActionManager.Instance.RegisterBackAction(Close);
    }

    private void OnDisable()
    {
        if (BackButtonActionManager.Instance != null)
        {
            BackButtonActionManager.Instance.PopAction(Close);
        }
    }
}
