/*
 * Scenes of the shared app framework that this game doesn't build. Their numbers lie outside the
 * build list (BuildScenes), so a history index never equals them.
 */
public enum TAPP_SCENE
{
	GachaSelect = -2,
	GachaResult = -3
}
