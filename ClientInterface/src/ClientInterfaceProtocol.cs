namespace ClientInterface
{
    /// <summary>
    /// Message codes sent from the client, written as a 16-bit value; numbers must agree with the
    /// server.
    /// </summary>
    public enum ClientInterfaceProtocol : short
    {
        UpdateUserSettings = 0, //Обновление имени ползователя
        GameChatMessage = 1,    //Сообщение чата игры
        ChatMessage = 2,        //Сообщение чата вообще
        Invite = 3,             //Готов играть с кем-то
        AcceptChallenge = 4,    //Подтверждение игры
        DeclineChallenge = 5,   //Отмена игры
        MoveDone = 6,           //Сделан ход
        Resign = 7,             //сдаться
        /// <summary>
        /// Withdraws the last draw or abort request sent.
        /// </summary>
        DeclineSend = 8,           //Отмена последней отправки(запроса на ничью, отмена и т.д.)
        MessageToDraw = 9,      //Запрос на ничью
        MessageToAbort = 10,    //Запрос на отмену
        GameWatch = 11,           //Наблюдение за игрой
    }
}
