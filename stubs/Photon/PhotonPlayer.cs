// Stand-in for PUN classic's PhotonPlayer: actor number (ID), name and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal int actor;
    public string name = "";
    public readonly Hashtable customProperties = new Hashtable();

    internal PhotonPlayer(int actor) { this.actor = actor; }

    public int ID { get { return actor; } }

    public override string ToString() { return name != "" ? name : "#" + actor; }

    // Stores the values (PUN merges them into customProperties); in a room they also go to the others.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonClient.Merge(customProperties, propertiesToSet);
        if (PhotonNetwork.inRoom) PhotonClient.Send("SetPlayerProperties", actor, propertiesToSet);
    }
}
