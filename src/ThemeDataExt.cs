/*
 * Decides access to a theme. It is enterable when the coin balance meets its coin price, or, if it
 * has no coin price, when total stars meet its star requirement. Ready to enter means enterable
 * and not yet opened. Ready for open also accepts holding the theme's own item.
 */
using PriveLio;

public static class ThemeDataExt {
    public static bool IsEnterable(this Data.Theme theme) {
        // The coin price is checked first and decides alone, so a theme with both requirements
        // ignores its star requirement.
        if (theme.requireCoinCount > 0) {
            return Wallet.GetItemCount("coin") >= theme.requireCoinCount;
        }

        if (theme.requireStarCount > 0) {
            return DataContainer<Data.Root>.Data.TotalStarCount >= theme.requireStarCount;
        }

        return true;
    }

    public static bool IsReadyForOpen(this Data.Theme theme) {
        return theme.IsReadyToEnter()
            || Wallet.GetItemCount(theme.id) > 0;
    }

    public static bool IsReadyToEnter(this Data.Theme theme) {
        return theme.record.IsOpened == false
            && theme.IsEnterable();
    }
}
