/*
 * Shows a remaining-value bar made of segment objects, plus an icon sprite set by the Use*Sprite
 * helpers. UpdateValue hides segments above the current fraction and recolours the lower ones red
 * below a fifth and orange below half. SetActiveAllSegments, run on enable and on Reset, turns
 * every segment back on and green.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentedBarTimer : MonoBehaviour
{
	[SerializeField] private List<GameObject> segments;
	[SerializeField] private UISprite iconSprite;
	[SerializeField] private float percentFull;

	private void Start()
	{
	
	}

	private void Update()
	{
	
	}

	public void UpdateValue( float value, float cap)
	{
		percentFull = value/cap;
		// This is the index of the highest segment still shown. With 10 segments at 0.45 it is 4,
		// so segments 5 to 9 are deactivated, and they stay off until SetActiveAllSegments runs.
		int segmentToSet = (int)(segments.Count*percentFull);
		
		for( int i=segments.Count-1; i>segmentToSet; i-- )
		{
			segments[i].SetActive(false);
		}
		// The thresholds use integer division. With 10 segments, red applies when the index is
		// below 2 and orange below 5; at 5 or above the colours are left as they were, normally
		// green from the last reset.
		if(segmentToSet<(segments.Count/5))
		{
			for(int i=0; i<=segmentToSet; i++)
			{
				UISprite s = (UISprite) segments[i].GetComponent(typeof(UISprite));
				s.spriteName = "powerup_red_meter";
			}
		}else if(segmentToSet<(segments.Count/2)){
			for(int i=0; i<=segmentToSet; i++)
			{
				UISprite s = (UISprite) segments[i].GetComponent(typeof(UISprite));
				s.spriteName = "powerup_orange_meter";
			}
		}
	}
	public void UsePiggyBankSprite()
	{
		UseSprite("powerup_piggybank_icon");
	}

	public void UseAgilaSprite()
	{
		UseSprite("powerup_energydrink_icon");
	}

	public void UseShieldSprite()
	{
		UseSprite("powerup_shield_icon");
	}

	public void Use2xSprite()
	{
		UseSprite("powerup_2x_icon");
	}
    public void Use3xSprite()
    {
        UseSprite("scorebooster_icon");
    }

	public void UseSprite( string name )
	{
		iconSprite.spriteName = name;
		iconSprite.MakePixelPerfect();
	}

	public void SetActiveAllSegments( bool pActive )
	{
        foreach (GameObject segment in segments )
        {
			segment.SetActive( pActive );


			UISprite currentSprite = (UISprite)segment.GetComponent(typeof(UISprite));
			currentSprite.spriteName = "powerup_green_meter";
        }
	}

	public void OnEnable()
	{
		SetActiveAllSegments( true );
	}

	public void Reset()
	{
		SetActiveAllSegments( true );
	}
}
