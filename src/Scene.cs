/*
 * Scenes of the shared app framework that this game doesn't build. Their numbers lie outside the
 * build list (BuildScenes), so a history index never equals them.
 */
public enum Scene
{
	ItemExchange = -2,
	Lobby = -3
}
