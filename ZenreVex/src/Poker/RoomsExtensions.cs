using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;


// ReSharper disable once CheckNamespace
namespace ZenreVex.Poker
{
    /// <summary>
    /// Reads per-room metadata from attributes on the Rooms enum, with one cache per attribute
    /// type.
    /// </summary>
    public static class RoomsExtensions
    {
        private static readonly EnumAttributesCache<Rooms, NameAttribute>              _roomToNameAttrCache;
        private static readonly EnumAttributesCache<Rooms, AbbreviationAttribute>      _roomToAbbreviationAttrCache;
        private static readonly EnumAttributesCache<Rooms, ClassNameAttribute>         _roomToClassNameAttrCache;
        private static readonly EnumAttributesCache<Rooms, SupportedAttribute>         _roomToSupportedAttrCache;
        private static readonly EnumAttributesCache<Rooms, HhConvertersAttribute>      _roomsToHhConvertersAttrCache;
        private static readonly EnumAttributesCache<Rooms, OwnInjectionAttribute>      _roomToOwnInjectionAttrCache;
        private static readonly EnumAttributesCache<Rooms, SideSoftwareAttribute>      _roomToSideSoftwareAttrCache;


        static RoomsExtensions()
        {
            _roomToNameAttrCache = new EnumAttributesCache<Rooms, NameAttribute>();
            _roomToAbbreviationAttrCache = new EnumAttributesCache<Rooms, AbbreviationAttribute>();
            _roomToClassNameAttrCache = new EnumAttributesCache<Rooms, ClassNameAttribute>();
            _roomToSupportedAttrCache = new EnumAttributesCache<Rooms, SupportedAttribute>();
            _roomsToHhConvertersAttrCache = new EnumAttributesCache<Rooms, HhConvertersAttribute>();
            _roomToOwnInjectionAttrCache = new EnumAttributesCache<Rooms, OwnInjectionAttribute>();
            _roomToSideSoftwareAttrCache = new EnumAttributesCache<Rooms, SideSoftwareAttribute>();
        }


        /// <summary>
        /// Gets a poker room name.
        /// </summary>
        /// <param name="room">Enum based extended with attribute which is being searched for.</param>
        /// <returns><see cref="string"/> room.FullName if <see cref="NameAttribute"/> is available,
        /// otherwise the name of the member is returned.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FullName(this Rooms room)
        {
            // Falls back to the enum member name, so callers never get null.
            var value = _roomToNameAttrCache.GetValue(room)?.Value ?? room.ToString();
            return value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetClassName(this Rooms room)
        {
            // Unlike FullName there is no fallback: null when the room has no ClassNameAttribute.
            var value = _roomToClassNameAttrCache.GetValue(room)?.Value;
            return value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RoomsPriority Priority(this Rooms room)
        {
            // Priority comes only from whether SupportedAttribute is present; no other attribute
            // is consulted.
            var supported = _roomToSupportedAttrCache.GetValue(room);
            return supported != null ? RoomsPriority.High : RoomsPriority.Low;
        }


        /// <summary>
        /// Gets a poker room's abbreviation.
        /// </summary>
        /// <param name="room">Enum based extended with attribute which is being searched for.</param>
        /// <returns><see cref="string"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToAbbreviation(this Rooms room)
        {
            // Rooms without an abbreviation are treated as a programming error and throw, rather
            // than returning null or the member name.
            var attribute = _roomToAbbreviationAttrCache.GetValue(room);
            if (attribute == null)
            {
                throw new InvalidOperationException("No abbreviation for room = " + room);
            }

            return attribute.Value;
        }


        /// <summary>
        /// Gets a bunch of converters for room
        /// </summary>
        /// <param name="room">Enum based extended with attribute which is being searched for.</param>
        /// <returns><see cref="List{T}"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<HhConverters> HhConverters(this Rooms room)
        {
            // A room without HhConvertersAttribute gets a new empty list, so callers can iterate
            // without a null check; adding to it does not affect other calls.
            var value = _roomsToHhConvertersAttrCache.GetValue(room)?.Converters ?? new List<HhConverters>();
            return value;
        }


        /// <summary>
        /// Gets a bunch of side software for room
        /// </summary>
        /// <param name="room">Enum based extended with attribute which is being searched for.</param>
        /// <returns><see cref="List{T}"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SideSoftware> IntegratedSideSoftwares(this Rooms room)
        {
            // Same rule as HhConverters: a new empty list when the attribute is absent.
            var value = _roomToSideSoftwareAttrCache.GetValue(room)?.SideSoftwares ?? new List<SideSoftware>();
            return value;
        }


        /// <summary>
        /// Checks whether own injection is supported for room
        /// </summary>
        /// <param name="room">Enum based extended with attribute which is being searched for.</param>
        /// <returns><see cref="bool"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOwnInjectionSupported(this Rooms room)
        {
            // Only the presence of OwnInjectionAttribute is checked, not any value it carries.
            var value = _roomToOwnInjectionAttrCache.GetValue(room) != null;
            return value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSupported(this Rooms room)
        {
            // Same test as Priority, so IsSupported is true exactly when Priority is High.
            return _roomToSupportedAttrCache.GetValue(room) != null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetZoomName(this Rooms room)
        {
            // Each room's name for its fast-fold game type.
            switch (room)
            {
                case Rooms.PokerStars:
                    return "Zoom";

                case Rooms.PartyPoker:
                    return "FF";

                case Rooms.Pacific:
                    return "SNAP";

                case Rooms.Winamax:
                    return "Go Fast";

                // Rooms not listed above use "Zoom", the same label as PokerStars.
                default:
                    return "Zoom";
            }
        }
    }
}
