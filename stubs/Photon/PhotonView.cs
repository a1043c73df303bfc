// Stand-in for PUN classic's PhotonView: network identity of a GameObject, ownership and RPCs.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public int viewID;
    public object[] instantiationData;
    public Component observed; // whose OnPhotonSerializeView is sent (the host sets it, as the inspector would; unset: the first component that has one)
    internal int ownerActor = -1; // -1 until first asked; 0 = scene view; else the owner's actor number

    // Scene views belong to this process unless it is in a room and not the master client.
    public bool isMine
    {
        get
        {
            if (ownerActor < 0) ownerActor = PhotonClient.spawnOwner;
            return ownerActor == 0 ? !PhotonNetwork.inRoom || PhotonNetwork.isMasterClient : ownerActor == PhotonClient.player.actor;
        }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonClient.RPC(this, methodName, target, null, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonClient.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
    }

    // Calls the [RPC] method of that name on this GameObject's MonoBehaviours. A PhotonMessageInfo last parameter is optional;
    // a method whose one parameter is an array gets a lone array argument whole (or all the arguments as that array).
    internal void ExecuteRpc(string methodName, object[] args, PhotonPlayer sender)
    {
        if (args == null) args = new object[0];
        bool found = false;
        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(RPC), true)) continue;
                object[] call = Bind(m.GetParameters(), args, sender);
                if (call == null) continue;
                m.Invoke(mb, call);
                found = true;
                break;
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + args.Length);
    }

    static object[] Bind(ParameterInfo[] ps, object[] args, PhotonPlayer sender)
    {
        bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        int n = withInfo ? ps.Length - 1 : ps.Length;
        object[] call = new object[ps.Length];
        if (withInfo) call[n] = new PhotonMessageInfo(sender);
        Type arrayType = n == 1 && ps[0].ParameterType.IsArray ? ps[0].ParameterType : null;
        if (arrayType != null && args.Length == 1 && (args[0] == null || arrayType.IsInstanceOfType(args[0]))) call[0] = args[0];
        else if (arrayType != null && arrayType.IsInstanceOfType(args)) call[0] = args;
        else
        {
            if (args.Length != n) return null;
            for (int i = 0; i < n; i++)
            {
                Type t = ps[i].ParameterType;
                if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return null;
                call[i] = args[i];
            }
        }
        return call;
    }
}
