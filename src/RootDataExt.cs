/*
 * Returns the first theme, in array order, that is not yet opened but can be entered, or null when
 * none qualifies.
 */
using PriveLio;
using Data;
using UnityEngine;

public static class RootDataExt {
	// empty theme mean end of theme
	public static Theme GetThemeThatReadyToEnter(this Data.Root root) {
        for (int i = 0; i < root.themes.Length; ++i) {
            if (root.themes[i].IsReadyToEnter()) {
                return root.themes[i];
            }
        }

        return null;
	}
}
