//the same numbers as Modes.MODE_*
public enum GAME_MODE {
	JUST_ONE = 1,
	TWO_LEVELS = 2,
	FOUR_LEVELS = 4,
	TEN_LEVELS = 10,
	ENDED = -1
}
