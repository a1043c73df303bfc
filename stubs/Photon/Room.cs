// Stand-in for PUN classic's RoomInfo (a listed room) and Room (the room this client is in).
using ExitGames.Client.Photon;

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount { get; internal set; }
    public int maxPlayers { get; internal set; }
    internal RoomInfo(string name, int playerCount, int maxPlayers) { this.name = name; this.playerCount = playerCount; this.maxPlayers = maxPlayers; }
}

public class Room : RoomInfo
{
    internal bool isOpen = true;
    public readonly Hashtable customProperties = new Hashtable();

    internal Room(string name, int playerCount, int maxPlayers) : base(name, playerCount, maxPlayers) { }

    public bool open
    {
        get { return isOpen; }
        set { if (value == isOpen) return; isOpen = value; PhotonClient.Send("SetRoomOpen", value); }
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        // A null value stays here; PUN removes that key instead.
        PhotonClient.Merge(customProperties, propertiesToSet);
        PhotonClient.Send("SetRoomProperties", propertiesToSet);
    }
}
