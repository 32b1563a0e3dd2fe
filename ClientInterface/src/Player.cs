/*
 * Packs a player's name, status and six game counters into a byte buffer and reads them back into
 * a Player. The layout is one length byte, the UTF-16 name bytes, one status byte, then six 4-byte
 * ints in machine byte order, written and read through unsafe pointers. GetPlayerInfoBuffer builds
 * the buffer. GetPlayerInfo builds a new Player from it, and GetCurrentPlayerInfo overwrites the
 * current one.
 */
using System;
using System.Text;

namespace ClientInterface
{
    public class Player
    {
        //Данные существенно отличаются и нужны для инициализации клиента
        public const int AddPackageSize = 26;
        public string UserName;
        public Boolean OnlineStatus = false;
        public Boolean GameStatus = false;
        public int Rating = 1000;
        public int MaxRaing = 1000;
        public int GamePlayed = 0;
        public int GameWon = 0;
        public int GameLost = 0;
        public int GameDrawn = 0;
        public byte Minutes = 1;
        public byte Seconds = 0;
        
        public GameColor PlayerColor = GameColor.Random;
        public Status PlayerStatus = Status.Free;
        public Player(string UserName)
        {
            this.UserName = UserName;
        }
        //Используеться сервером для формирования даннам о 
        public unsafe Byte[] GetPlayerInfoBuffer()
        {
            // Byte count of the UTF-16 name, not its character count, so "Ann" gives 6.
            byte Length = (byte)Encoding.Unicode.GetByteCount(UserName);
            // For "Ann" the buffer is 32 bytes: status at index 7 and the ints at indexes 8 to 31.
            byte[] Buffer = new byte[Length + AddPackageSize];
            Buffer[0] = Length;

            Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, Buffer, 1);
            Buffer[Length+1] = (byte)this.PlayerStatus;
            fixed (byte* PBuffer = &Buffer[Length + 2])
            {
                int* PIntBuffer = (int*)PBuffer;
                *PIntBuffer = this.Rating; PIntBuffer++;
                *PIntBuffer = this.MaxRaing; PIntBuffer++;
                *PIntBuffer = this.GamePlayed; PIntBuffer++;
                *PIntBuffer = this.GameWon; PIntBuffer++;
                *PIntBuffer = this.GameDrawn; PIntBuffer++;
                *PIntBuffer = this.GameLost; PIntBuffer++;
            }
            return Buffer;
        }

        public unsafe void GetCurrentPlayerInfo(byte[] buffer)
        {
            byte Length = buffer[0];
            this.UserName = Encoding.Unicode.GetString(buffer, 1, Length);

            // This reader expects three more bytes after the counters (minutes, seconds and
            // colour), so it needs Length + 29 bytes.
            if (buffer.Length < Length + 2 + 6 * sizeof(int) + 3)
                throw new ArgumentException("Player info buffer is too short.", "buffer");
            PlayerStatus = (Status)buffer[Length + 1];
            fixed (byte* PBuffer = &buffer[Length + 2])
            {
                Rating = *((int*)PBuffer);
                MaxRaing = *((int*)(PBuffer + sizeof(int)));
                GamePlayed = *((int*)(PBuffer + 2 * sizeof(int)));
                GameWon = *((int*)(PBuffer + 3 * sizeof(int)));
                GameDrawn = *((int*)(PBuffer + 4 * sizeof(int)));
                GameLost = *((int*)(PBuffer + 5 * sizeof(int)));
                Minutes = *(PBuffer + 6 * sizeof(int));
                Seconds = *(PBuffer + 6 * sizeof(int) + 1);
                PlayerColor = (GameColor)(*(PBuffer + 6 * sizeof(int) + 2));
            }
        }
        public unsafe static Player GetPlayerInfo(byte[] buffer)
        {
            byte Length = buffer[0];
            String UserName = Encoding.Unicode.GetString(buffer, 1, Length);
            Player NewPlayer = new Player(UserName);

            // Length + 26 covers the name, the status byte and all six ints, matching the writer's
            // size exactly.
            if (buffer.Length < Length + AddPackageSize)
                throw new ArgumentException("Player info buffer is too short.", "buffer");
            NewPlayer.PlayerStatus = (Status)buffer[Length + 1];
            fixed (byte* PBuffer = &buffer[Length + 2])
            {
                NewPlayer.Rating = *((int*)PBuffer);
                NewPlayer.MaxRaing = *((int*)(PBuffer + sizeof(int)));
                NewPlayer.GamePlayed = *((int*)(PBuffer + 2 * sizeof(int)));
                NewPlayer.GameWon = *((int*)(PBuffer + 3 * sizeof(int)));
                NewPlayer.GameDrawn = *((int*)(PBuffer + 4 * sizeof(int)));
                NewPlayer.GameLost = *((int*)(PBuffer + 5 * sizeof(int)));
            }
            return NewPlayer;
        }
    }
}
