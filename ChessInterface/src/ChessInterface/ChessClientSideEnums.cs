/*
 * Enums for a game side's color, with an Any option, and for a button's display state.
 */
namespace ChessInterface
{
	public enum GameColor : byte {White = 0, Black, Any};

	public enum ButtonStates {Off = 0, Up, Down, Disabled}
	
}
