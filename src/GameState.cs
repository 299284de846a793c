/*
 * Shared enumerations for game state: experience categories, seasonal events, the minigames,
 * garden, hit grading, sniff targets, special gifts, stroke and wash stages, and action kinds.
 * Several begin with undef at zero so that a default value reads as unset.
 */
using UnityEngine;
using UnityEngine.UI;

public enum XPType
{
	undef = 0,
	food,
	fun,
	clean,
	love,
	numXPTypes
}

public enum Season
{
	undef = 0,
	easter,
	halloween,
	christmas,
	valentine,
	carnival
}

public enum Minigames
{
	MinigameSleep = 0,
	MinigameStd = 1,
	MinigameStroke = 2,
	MinigameWash = 3,
	MinigameGarden = 4,
	MinigameBrush = 5,
	MinigameDress = 6,
	MinigameDisco = 7,
	MinigameTrampolin = 8,
	MinigameCommingSoon = 9,
	/// <summary>
	/// numMinigames equals the count of the ten entries above it, so MinigameUndef is placed after
	/// it at eleven to keep it out of that range.
	/// </summary>
	numMinigames = 10,
	MinigameUndef = 11
}

public enum GardenItemType
{
	shitbag = 0
}

public enum HitType
{
	miss = 0,
	bad = 1,
	good = 2,
	perfect = 3
}

public enum SniffTargetType
{
	undef = 0,
	shit = 1,
	dirt = 2,
	dig = 3,
	easter = 4
}

public enum SpecialGiftContentType
{
	undef = 0,
	full = 1,
	empty = 2,
	closed = 3,
	invisible = 4
}

public enum SpecialGiftState
{
	undef = 0,
	full = 1,
	empty = 2,
	closed = 3,
	invisible = 4
}

public enum SpecialGiftType
{
	undef = 0,
	christmas_sock = 1,
	christmas_gift = 2,
	easter_gift = 3
}

public enum StrokeMode
{
	none = 0,
	stroke = 1,
	wet = 2,
	scrub = 3,
	dry = 4
}

public enum WashItemType
{
	shower = 0,
	shampoo = 1,
	sponge = 2,
	towel = 3
}

public enum WashState
{
	dirty = 0,
	wet = 1,
	scrub = 2,
	dry = 3
}

internal enum ActionType
{
	undef = 0,
	item = 1,
	swipe = 2
}
