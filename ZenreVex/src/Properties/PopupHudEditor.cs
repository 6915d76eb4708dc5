namespace ZenreVex.Properties
{
    /// <summary>The "PopupHudEditor" string resources (English).</summary>
    public static class PopupHudEditor
    {
        public static string InitialStacksize => "Initial stack";
        public static string PlayerPosition => "Player position";
        public static string SelectFilterTemplate => "Select a filter template";
        public static string WrongNamingRules => "Wrong naming rules";
        public static string HerosPosition => "Hero's position";
        /// <summary>
        /// DoNotShow and IsIgnored have the same text. Changing one does not change the other.
        /// </summary>
        public static string DoNotShow => "Do not show";
        public static string ShowWhenPlayerHits => "Show when player hits";
        public static string DontShowWhenPlayerHits => "Don't show when player hits";
        /// <summary>
        /// Starts lower case and ends with a colon, so it continues a phrase and introduces a list.
        /// </summary>
        public static string OfTheFollowingFilters => "of the following filters:";
        public static string ShowOn => "Show on";
        public static string StatRangesAppliedToLeftVillains => "Stat ranges applied to villains left in hand";
        public static string IsInPositionToHero => "In position to hero";
        public static string IsOutOfPositionToHero => "Out of position to hero";
        public static string IsReg => "Player is reg";
        public static string IsFish => "Player is fish";
        public static string IsInPositionToHeroPreflop => "In position to hero preflop";
        public static string IsOutOfPositionToHeroPreflop => "Out of position to hero preflop";
        public static string IsZoom => "Zoom table";
        /// <summary>
        /// IsPacific and IsNotPacific are opposite labels. Keep their wording in step.
        /// </summary>
        public static string IsPacific => "Pacific";
        public static string IsNotPacific => "Not Pacific";
        public static string HideWhenPlayerFolded => "Hide when player folded";
        public static string IsPlayerDidOpenRaise => "Player open-raised";
        public static string IsPlayerDid3bet => "Player 3-bet";
        public static string IsPlayerDidCall3bet => "Player called a 3-bet";
        public static string IsPlayerDidCallOpenRaise => "Player called an open raise";
        public static string IsHuOnFlop => "Heads-up on flop";
        public static string IsIgnored => "Do not show";
        /// <summary>
        /// Posted and not-posted straddle labels come in pairs for player, hero and hand. Keep each
        /// pair worded alike.
        /// </summary>
        public static string PlayerPostedStraddle => "Player posted straddle";
        public static string HeroPostedStraddle => "Hero posted straddle";
        public static string HandHasStraddle => "Hand has straddle";
        public static string PlayerNotPostedStraddle => "Player did not post straddle";
        public static string HeroNotPostedStraddle => "Hero did not post straddle";
        public static string HandHasNotStraddle => "Hand has no straddle";
    }
}
