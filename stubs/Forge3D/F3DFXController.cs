// Stand-in for Forge3D Sci-Fi Effects' F3DFXController (as this project modified it): fires the selected weapon from the turret sockets in turn.
using UnityEngine;

public class F3DFXController : MonoBehaviour
{
    const float ShotLifetime = 2f;   // the pool despawns shots after this
    const float VulcanHold = 0.5f;   // isShootingVulcan stays true this long after a vulcan shot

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
        }
        if (ShellParticles != null && curSocket < ShellParticles.Length && ShellParticles[curSocket] != null) ShellParticles[curSocket].Play();
        if (fxType == F3DFXType.Vulcan) { isShootingVulcan = true; vulcanTimer = VulcanHold; }
        curSocket = (curSocket + 1) % TurretSocket.Length;
    }
}
