/*
 * Level button on the level-selection map, recycled through BMRecycler. UpdateItem binds a theme
 * and level and sets the stars, background sprite, number and whether the button takes clicks.
 * SetEpisodeGate, SetEpisodeSign and SetJewelBox add an episode sign and a reward box, and
 * CoOpenJewelBox plays the box opening. A click passes the bound theme and level to the static
 * onClickLevel callback, which Release clears.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class LevelItem : BMRecycler
{
	public tk2dSprite background;
	public tk2dTextMesh number;
	public tk2dSprite[] stars;
	public GameObject emptyStars;
	/// <summary>
	/// Static, so one handler serves every item, and Release on any one item sets it to null for
	/// all of them.
	/// </summary>
	public static System.Action<LevelItem, Data.Theme, Data.Level> onClickLevel;
	public tk2dSprite sign;
	public tk2dTextMesh signNumber;
	public float splinePos;

	public GameObject jewelBox;
	public GameObject jewelBoxIdle;
	public GameObject jewelBoxOpening;
	public GameObject jewelBoxOpened;

	string[] bgColors = new string[] { "orange", "yeti" };
	Data.Theme theme;
	public Data.Level level;
	BoxCollider boxCollider;
	void Awake()
	{
		boxCollider = GetComponent<BoxCollider>();
	}

	public void UpdateItem( Data.Theme _theme, Data.Level _level )
	{
		Debugger.Assert( _theme != null );
		Debugger.Assert( _level != null );

		theme = _theme;
		level = _level;

		// Stars show only for levels that are both opened and cleared; the first record.Grade
		// entries of stars stay active, e.g. Grade 2 out of three leaves stars 0 and 1 on.
		if( level.Opened == true && level.record.Cleared == true )
		{
			emptyStars.SetActive(true);
			for( int i = 0; i < stars.Length; ++i )
			{
				stars[i].gameObject.SetActive(true);

				if( stars[i].gameObject.activeSelf )
				{
					if( i < level.record.Grade )
					{
						stars[i].gameObject.SetActive( true );
					}
					else
					{
						stars[i].gameObject.SetActive( false );
					}
				}
			}
		}
		else
		{
			emptyStars.SetActive(false);
			for( int i = 0; i < stars.Length; ++i )
			{
				stars[i].gameObject.SetActive(false);
			}
		}

		// The displayed number is global and one-based: baseIndex 50 plus level.Index 4 gives 55.
		// Every 25th number (25, 50, ...) gets the yeti sprite, in both its opened and locked
		// form.
		int index = theme.baseIndex + level.Index + 1;
		if( level.Opened )
		{
			Debugger.Assert( (int)level.Type < bgColors.Length );
			if( index % 25 == 0 )
			{
				background.spriteName = "btn_stage_yeti";
			}
			else
			{
				background.spriteName = "btn_stage_orange";
			}
		}
		else
		{
			if( index % 25 == 0 )
			{
				background.spriteName = "btn_stage_yeti_locked";
			}
			else
			{
				background.spriteName = "btn_stage_gray";
			}
		}
		// Numbers of 100 and above are drawn at 0.8 scale.
		number.scale = index < 100 ? Vector3.one : (Vector3.one * 0.8f);
		number.text = index.ToString();

		// Locked levels still take clicks while the profile cheat flag is on.
		boxCollider.enabled = _level.Opened || PriveLio.Profile.IsEnableCheat;
	}

	public void SetEpisodeGate( Data.Episode episode )
	{
		Debugger.Assert( episode != null );

		sign.gameObject.SetActive( true );

		// Shows the sign with the episode's required star count; this method only ever turns the
		// sign on, never off.
		signNumber.text = episode.requireStarCount.ToString();
		signNumber.Commit();
	}

	public void SetEpisodeSign( Data.Episode episode )
	{
		Debugger.Assert( episode != null );

		if( episode.record.IsOpened == true )
		{
			sign.gameObject.SetActive( false );
		}
		else
		{
			sign.gameObject.SetActive( true );
		}
	}


	public void SetJewelBox( Data.Episode episode, Data.Level lv )
	{
		Debugger.Assert( episode != null && lv != null );

		// The position is reset first because only the special-box case below moves the box.
		jewelBox.transform.localPosition = new Vector3(-2.57f, -0.26f, -2f);

		// 41 에피소드 마지막 레벨
		if( lv.Index == 24 )
		{
			// For level index 24 the box hides once that level's reward has been gained or the
			// level is cleared; this check comes before the episode's last-level case.
			if( lv.record.GainedReward == true || lv.record.Cleared == true )
			{
				jewelBox.SetActive( false );
			}
			else
			{
				jewelBox.SetActive( true );
			}
		}

		// 42 2D, 3D 에피소드 마지막 레벨
		else if( lv.Index == episode.levels.Count-1 )
		{
			// Otherwise, on the episode's final level the box depends on the episode record's
			// reward, not the level's.
			if( episode.record.GainedReward == true )
			{
				jewelBox.SetActive( false );
			}
			else
			{
				jewelBox.SetActive( true );
			}
		}

		// 스페셜 보물상자
		else if( lv.Index == 4 && lv.GlobalIndex == 5 )
		{
			// The special box needs both Index 4 and GlobalIndex 5, and it is drawn at a lower
			// offset.
			if( lv.record.GainedReward == true || lv.record.Cleared == true )
			{
				jewelBox.SetActive( false );
			}
			else
			{
				jewelBox.SetActive( true );
				jewelBox.transform.localPosition = new Vector3(-2.4f,-2.25f, -2f);
			}
		}
		else
		{
			jewelBox.SetActive( false );
		}
	}

	public IEnumerator CoOpenJewelBox()
	{
		// Shows the opening object for 3 seconds and the opened object for 2, then hides the whole
		// box; the caller must run this with StartCoroutine.
		jewelBoxIdle.SetActive( false );
		jewelBoxOpening.SetActive( true );
		yield return new WaitForSeconds( 3f );

		jewelBoxOpening.SetActive( false );
		jewelBoxOpened.SetActive( true );
		yield return new WaitForSeconds( 2f );

		jewelBox.SetActive( false );
	}

	void OnClick( tk2dUIItem item )
	{
		if( onClickLevel != null )
		{
			onClickLevel( this, theme, level );
		}
	}

	public override void Release()
	{
		base.Release();
		onClickLevel = null;
	}

	public override void Reset()
	{
		base.Reset();
		// The collider is fetched again after the base reset, because UpdateItem enables or
		// disables it.
		boxCollider = GetComponent<BoxCollider>();
	}
}
