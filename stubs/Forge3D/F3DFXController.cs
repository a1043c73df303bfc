// Stand-in for Forge3D Sci-Fi Effects' F3DFXController (as this project modified it): fires the selected weapon from the turret sockets in turn; a shot hits what its ray meets.
using UnityEngine;

public class F3DFXController : MonoBehaviour
{
    const float ShotLifetime = 2f;   // the pool despawns shots after this
    const float VulcanHold = 0.5f;   // isShootingVulcan stays true this long after a vulcan shot
    const float ShotRange = 200f;
    const int ShotDamage = 1;        // a small hit: DamageManager counts any hit up to 80 as one point on a player

    public static F3DFXController instance;
    public Transform[] TurretSocket;
    public ParticleSystem[] ShellParticles;
    public int curSocket;
    public bool isShootingVulcan;
    public Vector3 trueMuzzlePos;
    public GameObject soloGunShot;   // shot prefabs, set by the host; no shot when null
    public GameObject vulcanShot;

    F3DFXType fxType;
    float vulcanTimer;

    void Awake() { instance = this; }

    void Update()
    {
        if (isShootingVulcan && (vulcanTimer -= Time.deltaTime) <= 0) isShootingVulcan = false;
    }

    public void setWeapon(F3DFXType type) { fxType = type; }

    public void Fire()
    {
        if (TurretSocket == null || TurretSocket.Length == 0) return;
        if (curSocket < 0 || curSocket >= TurretSocket.Length) curSocket = 0;
        Transform socket = TurretSocket[curSocket];
        if (socket != null)
        {
            trueMuzzlePos = socket.position;
            GameObject shot = fxType == F3DFXType.Vulcan ? vulcanShot : soloGunShot;
            if (shot != null) Destroy(Instantiate(shot, socket.position, socket.rotation), ShotLifetime);
            Hit(socket);
        }
        if (ShellParticles != null && curSocket < ShellParticles.Length && ShellParticles[curSocket] != null) ShellParticles[curSocket].Play();
        if (fxType == F3DFXType.Vulcan) { isShootingVulcan = true; vulcanTimer = VulcanHold; }
        curSocket = (curSocket + 1) % TurretSocket.Length;
    }

    // The shot's ray hits the first collider ahead of the socket. Unless that is the shooter's own car, the body the
    // collider belongs to (its Rigidbody's object, else the collider's) gets ApplyDamage: the DamageManager on a
    // helicopter or a car's model. Shared controllers are fine: the shooter is the socket's car.
    static void Hit(Transform socket)
    {
        RaycastHit hit;
        if (!Physics.Raycast(socket.position, socket.forward, out hit, ShotRange)) return;
        Transform body = Body(hit.collider.transform);
        if (body != Body(socket)) Damage(body);
    }

    static Transform Body(Transform t)
    {
        for (Transform b = t; b != null; b = b.parent)
            if (b.GetComponent<Rigidbody>() != null) return b;
        return t;
    }

    static void Damage(Transform t)
    {
        t.gameObject.SendMessage("ApplyDamage", ShotDamage, SendMessageOptions.DontRequireReceiver);
        foreach (Transform child in t) Damage(child);
    }
}
