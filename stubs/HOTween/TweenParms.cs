// Stand-in for HOTween's TweenParms and SequenceParms: chained settings handed to HOTween.To and new Sequence.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		#region Settings
		internal readonly List<PropTween> props = new List<PropTween>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float amplitude = float.NaN;
		internal float period = float.NaN;
		internal string id;
		internal int intId = -1;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallback onComplete;
		#endregion

		#region Properties
		/// <summary>Tweens the property or field p to endVal (a value or a plugin such as PlugVector3Path).</summary>
		public TweenParms Prop( string p, object endVal )
		{
			return Prop( p, endVal, false );
		}

		/// <summary>With isRelative the end is the start plus endVal.</summary>
		public TweenParms Prop( string p, object endVal, bool isRelative )
		{
			props.Add( new PropTween( p, endVal, isRelative ) );
			return this;
		}
		#endregion

		#region Ease, loops, ids
		public TweenParms Ease( EaseType easeType )
		{
			ease = easeType;
			return this;
		}

		/// <summary>For Elastic: the wobble's amplitude and period (share of the duration); for Back the amplitude is the overshoot.</summary>
		public TweenParms Ease( EaseType easeType, float amplitude, float period )
		{
			ease = easeType;
			this.amplitude = amplitude;
			this.period = period;
			return this;
		}

		/// <summary>Loop count; -1 loops forever.</summary>
		public TweenParms Loops( int count )
		{
			loops = count;
			return this;
		}

		public TweenParms Loops( int count, LoopType type )
		{
			loops = count;
			loopType = type;
			return this;
		}

		/// <summary>A string id for HOTween.Kill / Complete / IsTweening.</summary>
		public TweenParms Id( string value )
		{
			id = value;
			return this;
		}

		/// <summary>An int id for HOTween.Kill / Complete / IsTweening.</summary>
		public TweenParms IntId( int value )
		{
			intId = value;
			return this;
		}
		#endregion

		#region Callbacks
		public TweenParms OnStart( TweenDelegate.TweenCallback function )
		{
			onStart = function;
			return this;
		}

		public TweenParms OnUpdate( TweenDelegate.TweenCallback function )
		{
			onUpdate = function;
			return this;
		}

		public TweenParms OnComplete( TweenDelegate.TweenCallback function )
		{
			onComplete = function;
			return this;
		}
		#endregion
	}

	public class SequenceParms
	{
		#region Settings
		internal int intId = -1;
		internal int loops = 1;
		internal TweenDelegate.TweenCallback onComplete;
		#endregion

		#region Chained setters
		/// <summary>An int id for HOTween.Kill / Complete / IsTweening.</summary>
		public SequenceParms IntId( int value )
		{
			intId = value;
			return this;
		}

		/// <summary>Loop count; -1 loops forever. Each loop restarts from the beginning.</summary>
		public SequenceParms Loops( int count )
		{
			loops = count;
			return this;
		}

		public SequenceParms OnComplete( TweenDelegate.TweenCallback function )
		{
			onComplete = function;
			return this;
		}
		#endregion
	}
}
