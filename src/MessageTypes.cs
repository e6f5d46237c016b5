/*
 * Holds short message id numbers, grouped as ServerMsgType and ClientMsgType, for the network
 * messages the game sends. Each message kind that appears in both groups has a separate id in
 * each, for example Chat is 47 in one and 48 in the other. Between them the 42 ids cover every
 * number from 47 to 88 once, so no two message kinds share an id. Both ends of a connection must
 * use the same numbers. The ids are static fields rather than constants, so code could change them
 * at runtime.
 */
using UnityEngine;

public class MessageTypes
{
    public class ServerMsgType
    {
        public static short Chat = 47;
        public static short Faction = 54;
        public static short StartGame = 56;
        public static short UnitSpawn = 60;
        public static short ConfirmSpawn = 61;
        public static short EndTurn = 63;
        public static short UnitMove = 65;
        public static short UnitAttack = 66;
        public static short UnitRelic = 67;
        public static short UnitRemove = 71;
        public static short Joined = 73;
        public static short ClientName = 74;
        public static short TutorialFinishState = 76;
        public static short TutorialAction = 78;
        public static short MousePosition = 80;
        public static short CameraPosition = 82;
        public static short Ready = 83;
        public static short Seed = 85;
    }
    public class ClientMsgType
    {
        public static short Chat = 48;
        public static short StartLoad = 49;
        public static short Flip = 50;
        public static short Id = 51;
        public static short Joined = 52;
        public static short Left = 53;
        public static short Faction = 55;
        public static short StartGame = 57;
        public static short GameData = 58;
        public static short UnitSpawn = 59;
        public static short ConfirmSpawn = 62;
        public static short EndTurn = 64;
        public static short UnitMove = 68;
        public static short UnitAttack = 69;
        public static short UnitRelic = 70;
        public static short UnitRemove = 72;
        public static short TutorialFinishState = 75;
        public static short TutorialAction = 77;
        public static short MousePosition = 79;
        public static short CameraPosition = 81;
        public static short TutorialStart = 84;
        public static short Seed = 86;
        public static short SelectStart = 87;
        public static short PlayerReady = 88;
    }
}
