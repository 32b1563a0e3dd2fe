namespace ClientInterface
{
    /// <summary>
    /// Message codes received from the server; the numbering differs from the client codes, so
    /// equal names do not share values.
    /// </summary>
    public enum ServerInterfaceProtocol : short
    {
        UpdateUserSettings = 0,     //Обновление имени пользователя
        GameChatMessage = 1,        //Сообщение в чате игры
        InfoAboutUser = 2,          //Запрос информации о пользователе
        SendPlayerInfo  = 3,        //Прислать данные пользователя(ответ на запрос)
        ChatMessage = 4,            //Сообщение чата 
        ClientQuit = 5,             //Клиент уходит из игры
        Invite = 6,                 //Приглашение на игру
        ConfirmInvite = 7,          //Подтверждение приглашения
        AcceptChallenge=8,         //Принятие платси
        DeclineChallenge = 9,       //Отмена игры
        GameStart = 10,             //Начало игры
        /// <summary>
        /// Carries the Status values Playing or Busy; Free is set on the client.
        /// </summary>
        UpdateStatus = 11,          //Подтверждение состояния (Playing, Busy, либо локально Free)
        MoveDone = 12,              //Сделан ход
        PartnerResigned = 13,       //Противник сдался
        YouLostGame = 14,           //Я проиграл 
        YouWonGame = 15,            //Я выиграл
        GameDrawn = 16,             //Ничья
        /// <summary>
        /// Sent after a move to refresh the clocks of both players.
        /// </summary>
        TimeUpdate = 17,            //Обновление общего(Типа сменена соперником для взятия проходной и т.п.) сообщения времени, ход сделан.
        ServerMessage = 18,         //Сообщение от сервера
        DeclinePartnerSend = 19,    //Отмена Последнего отправлненого запроса
        MessageToDraw = 20,         //Запрос на ничью
        DeclineMessageToDraw = 21,  //Отмена запроса на ничью
        MessageToAbort = 22,        //Запрос на отмену игры
        DeclineMessageToAbort= 23,  //Отмена запроса на отмену игры
        GameAborted = 24,           //Игра отменена
        GameWatchStarted = 25,      //Начало наблюдения за игрой
        GetGameMoves = 26,          //Запрос всех ходов на данный момент из текущей игры
        /// <summary>
        /// Only for games the client is watching, not playing.
        /// </summary>
        WatchedGameEnded = 27,          //Игра за которой следит клиент окончена
    }
}
