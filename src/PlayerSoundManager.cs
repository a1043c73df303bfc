/*
 * Creates the car's audio sources at start and drives them from the PlayerCar singleton. Update
 * shapes the engine pitch from rev changes and grounding, and ramps a follow pitch while the boost
 * is above 1. FixedUpdate applies those values, fades the looping follow, nitro and turbo layers,
 * and swaps to a rim-scraping loop when the tire state is set. During a tutorial tip, when not
 * ready, or when airborne, the loops are held near silence. The public play methods fire one-shot
 * effects.
 */
using UnityEngine;

public class PlayerSoundManager : MonoBehaviour {

	//audio
	public AudioClip turboSound;
	public AudioClip followSound;
	public AudioClip nitroSound;
	public AudioClip repairSound;
	public AudioClip rimScrapingSound;
	public AudioClip engineSound;
	public AudioClip spikeSound;
	public AudioClip chargeWeapnSound;
	public AudioClip mapExplosionSound;
	public AudioClip NucSound;
	public AudioClip NucInterrupt;
	public AudioClip Invincible; 
	
	//AudioSource
	private AudioSource sourceTurbo;
	private AudioSource sourceNitro;
	private AudioSource sourceFollow;
	private AudioSource sourceRepair;
	private AudioSource sourceRim;
	private AudioSource sourceEngine;
	private AudioSource sourceSpikeActivate;
	private AudioSource sourceChargeWeaponActivate;
	private AudioSource sourceMapExplosion;
	private AudioSource sourceNuc;
	private AudioSource sourceInvincible;
		
	//Float paramter
	float localCarspeedTrack;
	/// <summary>
	/// Rev from the previous Update, compared with the current rev to tell slowing from revving.
	/// </summary>
	float engineRev_;
	
	public bool stopEngine;
	
	float engineLoopTime;
	public float rimPitch = 1;
	float followPitch = 0.2f;
	float followPitchLow = 0.2f;
	float followPitchHigh = 2f;
	
	float enginePitch = 0.2f;
	public float enginePitchLow = 0.2f;
	public float enginePitchHigh = 2f;
	public float enginePitchMid = 1.0f;
	public float enginePitchMultiplier = 1.0f;
	
	const float EngineVolumeLow = 0.05f;
	const float EngineVolumeNrm = 0.1f;
	public float engineVolume = 0.25f;
	public float engineLoopDelta = 0.4f;
	
	public const int clip_sideSlam = 0;
	public const int clip_hitBehind = 0;
	
	
	/// <summary>
	/// The follow, nitro, turbo and rim loops start playing at zero volume, so FixedUpdate only
	/// fades volumes rather than starting clips. The one-shot sources just get their clips
	/// assigned.
	/// </summary>
	void Start () {
		sourceInvincible = gameObject.AddComponent<AudioSource>();
		sourceInvincible.playOnAwake = false;
		sourceInvincible.clip = Invincible;
		sourceInvincible.volume = 0.2f;
		sourceInvincible.loop = true;

		sourceNuc = gameObject.AddComponent<AudioSource>();
		sourceNuc.playOnAwake = false;
		sourceNuc.clip = NucSound;
		sourceNuc.volume = 1f;
		
		sourceMapExplosion = gameObject.AddComponent<AudioSource>();
		sourceMapExplosion.playOnAwake = false;
		sourceMapExplosion.clip = mapExplosionSound;
		sourceMapExplosion.volume = 0.5f;
		
		sourceFollow = base.gameObject.AddComponent<AudioSource>();
		sourceFollow.clip = followSound;
		sourceFollow.volume = 0;
		sourceFollow.loop = true;
		sourceFollow.Play();
		
		sourceNitro = base.gameObject.AddComponent<AudioSource>();
		sourceNitro.clip = nitroSound;
			sourceNitro.volume = 0;
		sourceNitro.loop = true;
		sourceNitro.Play ();
		
		sourceTurbo = base.gameObject.AddComponent<AudioSource>();
		sourceTurbo.clip = turboSound;
		sourceTurbo.volume = 0;
		sourceTurbo.loop = true;
		sourceTurbo.Play ();
		
		sourceRepair = base.gameObject.AddComponent<AudioSource>();
		sourceRepair.clip = repairSound;
		sourceRepair.loop = false;
		
		sourceRim = base.gameObject.AddComponent<AudioSource>();
		sourceRim.clip = rimScrapingSound;
		sourceRim.volume = 0;
		sourceRim.loop = true;
		sourceRim.Play ();
		
		sourceEngine = base.gameObject.AddComponent<AudioSource>();
		sourceEngine.playOnAwake = false;
		sourceEngine.clip = engineSound;
		sourceEngine.volume = 0.1f;
		sourceEngine.loop = true;
		
		sourceSpikeActivate = base.gameObject.AddComponent<AudioSource>();
		sourceSpikeActivate.playOnAwake = false;
		sourceSpikeActivate.clip = spikeSound;
		sourceSpikeActivate.volume = 1f;
		
		sourceChargeWeaponActivate = base.gameObject.AddComponent<AudioSource>();
		sourceChargeWeaponActivate.playOnAwake = false;
		sourceChargeWeaponActivate.clip = chargeWeapnSound;
		sourceChargeWeaponActivate.volume = 1f;
	}
	
	void Update () {
		if (PlayerCar.instance != null) {					
			// With boost, pitch climbs by deltaTime per frame toward followPitchHigh (0.2 to 2
			// takes about 1.8 seconds), and any loss of speed snaps it back to 0.2. Without boost
			// it falls five times faster and is clamped at the low end.
			if (PlayerCar.instance.followBoost > 1) {
				if (followPitch < followPitchHigh) {
					followPitch += Time.deltaTime;	
				}
				// localCarspeedTrack is refreshed only while boosting, so the first boosted frame
				// compares against the speed from the last boosted frame.
				if (localCarspeedTrack > PlayerCar.instance.getSpeed()) {
					followPitch = followPitchLow;
				}
				localCarspeedTrack = PlayerCar.instance.getSpeed();				
			} else {
				followPitch -= Time.deltaTime * 5;
				if (followPitch < followPitchLow) {
					followPitch = followPitchLow;
				}
			}
			
			if (!sourceEngine.isPlaying) {
					sourceEngine.Play ();
			}
				
			// Falling revs set pitch to mid on the ground or low in the air. Rising revs push
			// pitch up by deltaTime times enginePitchMultiplier until enginePitchHigh, except that
			// the tire state caps it at mid.
			if (engineRev_ > PlayerCar.instance.Rev) {
				if (PlayerCar.instance.isGrounded() == false) {
					enginePitch = enginePitchLow;
					engineVolume = EngineVolumeLow;
				} else {
					enginePitch = enginePitchMid;
					engineVolume = EngineVolumeNrm;
				}
			} else {
				if (enginePitch < enginePitchHigh) {
					if (!sourceEngine.isPlaying) {
						sourceEngine.Play ();
					}
					if (PlayerCar.instance.isGrounded() == false) {
						enginePitch = enginePitchLow;
						engineVolume = EngineVolumeNrm;
					} else if (PlayerCar.instance.getTireState()) {
						if (enginePitch > enginePitchMid) {
							enginePitch = enginePitchMid;
						} else {
							enginePitch += Time.deltaTime * enginePitchMultiplier;
						}
						engineVolume = EngineVolumeNrm;
					} else {
						enginePitch += Time.deltaTime * enginePitchMultiplier;
						engineVolume = EngineVolumeNrm;
					}
				}	
			}
			
			engineRev_ = PlayerCar.instance.Rev;
		}
	}
	
	void FixedUpdate() {
		if (PlayerCar.instance != null) {
			sourceEngine.pitch = enginePitch;
			
			// Tip slide, not-ready and airborne states force low engine pitch and volume and hold
			// the boost layers at 0.001, returning before any fade logic.
			if (
				(TutorialManager.instance != null && TutorialManager.instance.isShowingTipSlide()) || 
				(PlayerCar.instance.isReadyToPlay == false || PlayerCar.instance.isGrounded() == false)) 
			{
				enginePitch = 0.2f;
				engineVolume = EngineVolumeLow;
	
				sourceEngine.pitch = enginePitch;
				sourceEngine.volume = engineVolume;
				sourceFollow.volume = 0.001f;
				sourceNitro.volume = 0.001f;
				sourceTurbo.volume = 0.001f;
				return;
			}
			
			sourceEngine.volume = engineVolume;
			if (PlayerCar.instance.followBoost > 1) {
				sourceFollow.pitch = followPitch;
				// Fades in by deltaTime until reaching 0.1 and fades out ten times faster.
				if (sourceFollow.volume < EngineVolumeNrm) {
					sourceFollow.volume += Time.deltaTime;
				}
			} else {
				if (sourceFollow.volume > 0) {
					sourceFollow.pitch = followPitch;
					sourceFollow.volume -= Time.deltaTime * 10;
				}
			}
			
			// Nitro and turbo layers use the same fade, with a cap near 0.125.
			if (PlayerCar.instance.mNitro.isSpeedBoost()) {
				if (sourceNitro.volume < 0.125f) {
					sourceNitro.volume += Time.deltaTime;
				}
			} else {
				if (sourceNitro.volume > 0) {
					sourceNitro.volume -= Time.deltaTime * 10;
				}
			}
			
			if (PlayerCar.instance.getTurbo()) {
				if (sourceTurbo.volume < 0.125f) {
					sourceTurbo.volume += Time.deltaTime;
				}
			} else {
				if (sourceTurbo.volume > 0) {
					sourceTurbo.volume -= Time.deltaTime * 10;
				}
			}
			
			// A set tire state overrides the fades above: boost layers go silent, the engine drops
			// low and the rim loop plays at full volume with rimPitch.
			if (PlayerCar.instance.getTireState()) {
				
				sourceTurbo.volume = 0;
				sourceNitro.volume = 0;
				sourceFollow.volume = 0;
				sourceEngine.volume = EngineVolumeLow;
				sourceRim.volume = 1;
				sourceRim.pitch = rimPitch;
			} else {
				sourceRim.volume = 0;
			}
		}		
	}
	
	public void playHitBehind() {
		// Integer Random.Range excludes the upper bound, so one of the pool entries 58 to 62 is
		// picked. A null source from the pool is skipped.
		AudioSource source = F3DPool.instance.SpawnAudio(F3DPool.instance.audioPoolItems[Random.Range(58,63)], transform.position, null);
		if (source != null) {
			source.loop = false;
			source.Play();
		}
	}
	
	public void playRepairSFX() {
		sourceRepair.Play();
	}
	
	public void playSpikeActive() {
		sourceSpikeActivate.Play();
	}
	
	public void playChargeWeaponActive() {
		sourceChargeWeaponActivate.Play();
	}
	
	public void playMapExplosion() {
		sourceMapExplosion.Play();
	}
	
	/// <summary>
	/// A call while a clip is playing switches to the interrupt clip. Otherwise the countdown clip
	/// is reloaded, so the first call after an interrupt finishes starts the countdown again.
	/// </summary>
	public void playNucCountdown()
	{
		if (sourceNuc.isPlaying) {
			sourceNuc.Stop();
			sourceNuc.clip = NucInterrupt;
			sourceNuc.Play ();
		}
		else{
			sourceNuc.clip = NucSound;
			sourceNuc.Play ();
		}
	}
	
	/// <summary>
	/// Rim, repair and one-shot sources are left untouched, and the next FixedUpdate writes the
	/// engine volume again.
	/// </summary>
	public void muteVolume() {
		sourceEngine.volume =  0.001f;
	    sourceFollow.volume =   0.001f;
	    sourceNitro.volume =  0.001f;
	    sourceTurbo.volume = 0.001f;
	}
}
