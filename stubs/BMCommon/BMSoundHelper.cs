// Stand-in for BMCommon's BMSoundHelper: keeps the music and sound-effect switches in PlayerPrefs
// and which music plays on which channel; no sound is played.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BMSoundHelper
{
	#region Fields
	const string BgmKey = "BMSoundHelper.EnableBGM";
	const string SfxKey = "BMSoundHelper.EnableSFX";

	// The music on each channel; a channel with no entry is silent.
	static readonly Dictionary<int, string> music = new Dictionary<int, string>();
	#endregion

	#region Switches
	/// <summary>Music on or off, kept in PlayerPrefs (on by default). Turning it off stops the music.</summary>
	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt( BgmKey, 1 ) != 0; }
		set
		{
			PlayerPrefs.SetInt( BgmKey, value ? 1 : 0 );
			PlayerPrefs.Save();
			if( !value ) music.Clear();
		}
	}

	/// <summary>Sound effects on or off, kept in PlayerPrefs (on by default).</summary>
	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt( SfxKey, 1 ) != 0; }
		set
		{
			PlayerPrefs.SetInt( SfxKey, value ? 1 : 0 );
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region Effects
	/// <summary>A sound effect: there is no audio here, so nothing sounds, effects on or off.</summary>
	public static void Play( string clip, bool loop = false, float volume = 1f )
	{
	}

	/// <summary>At most count copies of clip sound at once; none sounds here.</summary>
	public static void SetMaxChannelForClip( string clip, int count )
	{
	}
	#endregion

	#region Music
	/// <summary>Starts clip as the music of channel, replacing what played there; not while music is off.</summary>
	public static void PlayBGM( string clip, int channel = 0, bool loop = true, bool fadeIn = false )
	{
		if( !EnableBGM ) return;
		music[channel] = clip;
	}

	/// <summary>Stops the music of channel; a fade-out is only the tail of the sound, the music counts as stopped at once.</summary>
	public static void StopBGM( int channel = 0, bool fadeOut = false, float fadeTime = 0f )
	{
		music.Remove( channel );
	}

	/// <summary>Whether clip is the music of some channel.</summary>
	public static bool IsPlaying( string clip )
	{
		return music.Values.Contains( clip );
	}
	#endregion
}
