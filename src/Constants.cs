/// <summary>
/// Player ids: the indexes of GameLogic.playerSlots and the values of GameLogic.GAME_TURN.
/// </summary>
public static class Constants {
	public const int PLAYER_ONE_ID = (int)GameLogic.GAME_TURN.PLAYER_ONE_TURN;
	public const int PLAYER_TWO_ID = (int)GameLogic.GAME_TURN.PLAYER_TWO_TURN;
}
