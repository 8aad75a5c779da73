// Stand-in for the NGUI widget kit (not the real kit): the widget state that the game's scripts set and read,
// and the position tween. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
    public float fillAmount = 1f;
    public Color color = Color.white;

    public void MakePixelPerfect()
    {
        // Sizes the widget to its sprite; the stand-in draws nothing, so there is no size to set.
    }
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

/// <summary>Moves its object's localPosition from `from` to `to` over `duration` seconds once played.</summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    private float factor;
    private float direction;

    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
    }

    public void ResetToBeginning()
    {
        factor = direction < 0 ? 1 : 0;
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }

    private void Update()
    {
        if (direction != 0)
        {
            factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
            transform.localPosition = Vector3.Lerp(from, to, factor);
            if (factor == 0 || factor == 1)
            {
                direction = 0;
            }
        }
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
    }

    /// <summary>The touch being handled, set by the host before it sends OnPress.</summary>
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
