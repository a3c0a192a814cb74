/*
 * Shows one area button of a theme as open, locked or coming soon. UpdateArea stores the theme and
 * runs Invalidate, which needs Awake to have cached the collider and sprite first. An area needs
 * the theme to hold at least its threshold of levels (30, 60, 100, otherwise 9999). Areas after
 * ONE also need the previous area's threshold of cleared levels.
 */
using UnityEngine;

using PriveLio.Diagnostics;
using BMCommon;
using Data;

public class ThemeArea : MonoBehaviour
{
	public THEME_AREA area;
	public tk2dTextMesh areaNumber;
	public GameObject comingSoon;
	
	public int AreaStartLevelIndex 
	{
		get
		{
			if( area == THEME_AREA.ONE )
			{
				return 0;
			}

			// The start index is the previous area's threshold, so THREE starts at 60.
			return GetRequireLevelCount(area-1);
		}
	}

	Theme theme;
	BoxCollider boxCollider;
	tk2dSprite buttonImage;

	void Awake()
	{
		boxCollider = GetComponent<BoxCollider> ();
		buttonImage = GetComponent<tk2dSprite> ();
	}

	public void UpdateArea( Theme _theme )
	{
		Debugger.Assert (_theme != null, "ThemeArea.UpdateArea _theme is null");
		theme = _theme;
		
		Invalidate ();
	}
	
	private void Invalidate()
	{
		int requireCount = GetRequireLevelCount (area);
		// A 50-level theme, for example, shows TWO as coming soon.
		if (theme.LevelCount < requireCount) 
		{
			buttonImage.spriteName = "btn_episode_locked";

			boxCollider.enabled = false;

			areaNumber.gameObject.SetActive(false);
			comingSoon.SetActive (true);
		} 
		else 
		{
			if (area == THEME_AREA.ONE) 
			{
				// The sprite name appends the area's enum value plus one.
				buttonImage.spriteName = "btn_episode_open"+ ( (int)area + 1 );
				boxCollider.enabled = true;
			} 
			else 
			{
				int nextCnt = GetRequireLevelCount(area-1);

				// For example, TWO opens once 30 levels are cleared.
				if (theme.ClearedLevelCount >= nextCnt) 
				{
					buttonImage.spriteName = "btn_episode_open"+ ( (int)area + 1 );
					boxCollider.enabled = true;
				} 
				else 
				{
					buttonImage.spriteName = "btn_episode_locked";
					boxCollider.enabled = false;
				}
			}
			
			areaNumber.gameObject.SetActive(true);
			comingSoon.SetActive (false);
		}
	}
	
	int GetRequireLevelCount( THEME_AREA _area )
	{
		switch( _area )
		{
			case THEME_AREA.ONE:
				return 30;
			case THEME_AREA.TWO:
				return 60;
			case THEME_AREA.THREE:
				return 100;
			default:
				return 9999;
		}
	}

}
