using System;

namespace ClientInterface
{
	/// <summary>
	/// Статусы пользователя для отображения рядом с его именем
	/// </summary>
    public enum Status : byte
    {
        Free = 0,
        Playing = 1,
        Busy = 2,
        Looking = 3,
    }
    /// <summary>
    /// Состояние кнопок при отображении в программе
    /// </summary>
	public enum ButtonStates
	{
		Off,	// off
		Up,		// on, not pressed
		Down,	// on, pressed
        Disabled // вырублена и не работает
	}
	/// <summary>
	/// Цвет для игрового времени
	/// </summary>
    public enum GameColor : byte
    {
        White = 0,
        Black = 1,
        Random = 2
    }
    /// <summary>
    /// Agreed draws and aborts are kept apart from ordinary results.
    /// </summary>
    public enum GameResult : byte
    {
        WhiteWon = 0,
        BlackWon = 1,
        Drawn = 2,
        DrawnByAgreement = 3,
        AbortedAgreement = 4,
        WhiteResigned = 5,
        BlackResigned = 6,
    }
}
