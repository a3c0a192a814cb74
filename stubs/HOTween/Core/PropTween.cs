// Stand-in for HOTween's per-property tween data: finds a property or field by name on the target and drives it through a plugin.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	internal sealed class PropTween
	{
		#region Settings
		internal readonly string name;
		readonly object value;
		readonly bool isRelative;
		#endregion

		#region State
		TweenPlugin plugin;
		Func<object, object> getter;
		Action<object, object> setter;
		bool usable;
		#endregion

		internal PropTween( string name, object value, bool isRelative )
		{
			this.name = name;
			this.value = value;
			this.isRelative = isRelative;
		}

		/// <summary>A fresh copy for one tweener, so parms given to two tweens don't share state.</summary>
		internal PropTween Copy()
		{
			return new PropTween( name, value, isRelative );
		}

		#region Driving
		/// <summary>Finds the member and captures its start value; a member that can't be tweened is reported and skipped.</summary>
		internal void Startup( object target )
		{
			Type type = Resolve( target.GetType() );
			if( type == null )
			{
				Debug.LogWarning( "HOTween: " + target.GetType().Name + " has no writable property or field '" + name + "'" );
				return;
			}
			plugin = value as TweenPlugin ?? new PlugValue( value, isRelative );
			usable = plugin.Startup( getter( target ), type );
			if( !usable )
			{
				Debug.LogWarning( "HOTween: can't tween " + target.GetType().Name + "." + name + " (" + type.Name + ") to " + value );
			}
		}

		/// <summary>Sets the value for the time ratio (0..1), eased by the plugin's ease or the tween's.</summary>
		internal void Apply( object target, float timeRatio, EaseType ease, float amplitude, float period )
		{
			if( !usable )
			{
				return;
			}
			float eased = plugin.ease.HasValue
				? EaseCurve.Evaluate( plugin.ease.Value, timeRatio, float.NaN, float.NaN )
				: EaseCurve.Evaluate( ease, timeRatio, amplitude, period );
			setter( target, plugin.Evaluate( eased ) );
		}

		/// <summary>A readable and writable property, or a field, public or not, on the type or a base; returns its type.</summary>
		Type Resolve( Type type )
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for( Type t = type; t != null; t = t.BaseType )
			{
				PropertyInfo p = t.GetProperty( name, flags );
				if( p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 )
				{
					getter = p.GetValue;
					setter = p.SetValue;
					return p.PropertyType;
				}
				FieldInfo f = t.GetField( name, flags );
				if( f != null && !f.IsInitOnly )
				{
					getter = f.GetValue;
					setter = f.SetValue;
					return f.FieldType;
				}
			}
			return null;
		}
		#endregion
	}
}
