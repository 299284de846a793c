/// <summary>
/// Input focus levels, lowest first: a request is granted over a holder of a lower level, so
/// buttons and overlays outrank play.
/// </summary>
public enum FocusPriority
{
	System = 0,
	gamePlay,
	inGame,
	gameButton,
	minigameArea,
	map,
	level_2,
	overlay,
	dragndrop,
	high,
	superHigh
}
