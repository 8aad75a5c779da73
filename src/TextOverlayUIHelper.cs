/*
 * Shows a text overlay that hides itself on Awake and replays a slide animation each time it is
 * enabled. Once its text reads "GO!", it deactivates itself after LIVE_DURATION seconds. SetText
 * replays the slide only for numeric text above 3, and it flips didAnimate, so the next such call
 * skips the replay.
 */
using System;
using UnityEngine;

public class TextOverlayUIHelper : MonoBehaviour
{
    private const int LIVE_DURATION = 3;
    [SerializeField] private UILabel textOverlay;
    private bool didAnimate;
    private float countdown;

    private Animator animator;

    private Animator AnimatorProperty
    {
        get
        {
            if (animator == null)
            {
                animator = (Animator) this.gameObject.GetComponent(typeof (Animator));
            }
            return animator;
        }
    }

    private void Awake()
    {
        this.HideText();
    }

    void OnEnable()
    {
        AnimatorProperty.Play("slide_right");
        // Resetting here gives each enable a fresh three-second window before a "GO!" overlay
        // hides itself.
        countdown = LIVE_DURATION;
        didAnimate = false;
    }

    public void SetText(string text)
    {
        textOverlay.text = text;

        // int.Parse throws on non-numeric text such as "GO!". The empty catch then leaves
        // didAnimate unchanged and plays nothing.
        try
        {
            if (int.Parse(textOverlay.text) > 3 && !didAnimate)
            {
                AnimatorProperty.Play("slide_right");
                didAnimate = true;
            }
            else
            {
                didAnimate = false;
            }
        }
        catch(Exception e)
        {
        }
    }

    public void ShowText()
    {
        this.gameObject.SetActive(true);
    }

    public void HideText()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        if (textOverlay.text == "GO!")
        {
            countdown -= Time.deltaTime;
            if (countdown <= 0f)
            {
                this.gameObject.SetActive(false);
                didAnimate = false;
            }
        }
    }
}
