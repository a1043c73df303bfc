// Stand-in for PUN classic's small types: PhotonTargets, DisconnectCause, LobbyType, TypedLobby, RoomOptions, PhotonMessageInfo, PhotonStream.
using System.Collections.Generic;

public enum PhotonTargets { All = 0, Others = 1 }

public enum DisconnectCause { ExceptionConnect = 1023 }

public enum LobbyType { Default = 0 }

public class TypedLobby
{
    public string Name;
    internal static readonly TypedLobby Default = new TypedLobby("", LobbyType.Default);
    public TypedLobby(string name, LobbyType type) { Name = name; }
}

public class RoomOptions
{
    public int maxPlayers;
    public bool isOpen = true;
    public bool isVisible = true;
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    internal PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

// Writing: OnPhotonSerializeView fills it and the values are sent in order; reading: it hands back received values in that order.
public class PhotonStream
{
    readonly List<object> data;
    int next;
    public readonly bool isWriting;
    internal PhotonStream(bool write, object[] incoming) { isWriting = write; data = incoming == null ? new List<object>() : new List<object>(incoming); }
    public void SendNext(object obj) { data.Add(obj); }
    public object ReceiveNext() { return next < data.Count ? data[next++] : null; }
    internal int Count { get { return data.Count; } }
    internal object[] ToArray() { return data.ToArray(); }
}
