using UnityEngine;
using System.Collections;

/// <summary>A prompt that hides itself a while after it comes up.</summary>
public abstract class TimedPrompt : MonoBehaviour
{
    [SerializeField] protected float duration = 2f;

    private void OnEnable()
    {
        StartCoroutine(HideAfterDuration());
    }

    private IEnumerator HideAfterDuration()
    {
        yield return new WaitForSeconds(duration);
        Hide();
    }

    protected virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
