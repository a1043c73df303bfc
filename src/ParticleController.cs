/*
 * Drives one car's particle and effect objects on each physics step from that car's state. For an
 * opponent, OpponentCar.initialize supplies the owner, whose flags and HP are read; for the player
 * car, PlayerCar.instance and the static CarHP are read. Both paths set speed-scaled particle
 * values, the boost and turbo effects, rim sparks, the shield and its break effect, and damage
 * smoke and fire.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public ParticleSystem highSpeedDust;
    public ParticleSystem flyingDust;
    public ParticleSystem[] tailLight;

    public ParticleSystem shieldHit;

    public ParticleSystem redWaveAura;
    public ParticleSystem redWave;
    public ParticleSystem redWaveSpark1;
    public ParticleSystem redWaveSpark2;
    public ParticleSystem taigateWave;
    public ParticleSystem speedparticleA;
    public ParticleSystem speedparticleB;

    public ParticleSystem flameScroll;
    public GameObject shield;

    public ParticleSystem nitroLightning;
    public ParticleSystem nitroWaveA;
    public ParticleSystem nitroWaveB;
    public ParticleSystem nitroWaveC;
    public ParticleSystem nitroWindA;
    public ParticleSystem nitroWindB;
    public ParticleSystem nitroBoosterA;
    public ParticleSystem nitroBoosterB;
    public ParticleSystem nitroCoreA;
    public ParticleSystem nitroCoreB;

    public GameObject nitroTrailSourceA;
    public GameObject nitroTrailSourceB;

    public GameObject rimSpark;
    public GameObject turboBooster;

    public ParticleSystem[] list_rimsparkParticle;

    /// <summary>
    /// Set by initialize; until then doOpponentCar does nothing.
    /// </summary>
    private OpponentCar owner;
    public bool isPlayerCar;

    public ParticleSystem sparkFront;

    public ParticleSystem dmgSmoke;
    public GameObject dmgFire;

    public GameObject FX_ShieldBreak;

    /// <summary>
    /// Last shield state applied, so the shield is toggled and the break effect spawned only when
    /// the state changes.
    /// </summary>
    private bool tempIsShield;
    /// <summary>
    /// Starts true, so an opponent's first frame with isFlatTire false counts as a change and
    /// writes emission 0 to all rim sparks.
    /// </summary>
    private bool tempIsRim = true;

    void FixedUpdate()
    {
        if (isPlayerCar)
        {
            doPlayerCar();
        }
        else
        {
            doOpponentCar();
        }
    }

    public void playSparkFront()
    {
        sparkFront.Play();
    }

    public void initialize(OpponentCar owner_)
    {
        owner = owner_;
    }
    public void doOpponentCar()
    {
        if (owner == null)
        {
            return;
        }
        float carSpeed = owner.updatedSpeed;


        // Below speed 5 the tail lights stop moving; above it they move backward harder with
        // speed, so speed 30 gives -22.
        foreach (ParticleSystem ps in tailLight)
        {
            if (carSpeed < 5)
            {
                ps.startSpeed = 0.0f;
            }
            else
            {
                ps.startSpeed = carSpeed * -0.8f + 2.0f;
            }
        }







        // Speed effects run only on the ground above speed 20. At speed 50, A gets a lifetime of
        // 0.251, a start speed of 16.49 and emission of 29.73.
        if (carSpeed <= 20.0f || owner.isGrounded == false)
        {
            speedparticleA.emissionRate = 0.0f;
            speedparticleB.emissionRate = 0.0f;
            if (flameScroll.isPlaying)
                flameScroll.Stop(true);
        }
        else
        {
            speedparticleA.startLifetime = -0.002027f * carSpeed + 0.3527f;
            speedparticleA.startSpeed = 0.27027f * carSpeed + 2.97297f;
            speedparticleA.emissionRate = 0.4054f * carSpeed + 9.459459f;
            // The second layer and the flame scroll join only from 80.5 up. At speed 90, B gets a
            // start speed and emission of 29.74 and a lifetime of 0.151.
            if (carSpeed >= 80.5f)
            {
                speedparticleB.startLifetime = -0.005128f * carSpeed + 0.6128205f;
                speedparticleB.startSpeed = 1.02564f * carSpeed + -62.5641f;
                speedparticleB.emissionRate = 1.02564f * carSpeed + -62.5641f;
                if (!flameScroll.isPlaying)
                    flameScroll.Play(true);
            }
            else
            {
                speedparticleB.emissionRate = 0.0f;
                if (flameScroll.isPlaying)
                    flameScroll.Stop(true);
            }
        }




        // Shared start speed for the red and tailgate waves; at speed 50 it is 28.75.
        float wideLength = carSpeed * 0.935f - 18;

        if ((owner.isChargeBoosted || owner.isInvinceable) && owner.isGrounded)
        {
            redWave.startSpeed = wideLength;
            // The start speed is refreshed every frame, but the red wave effects are started only
            // when the wave is not already playing.
            if (!redWave.isPlaying)
            {

                redWave.Play();
                redWaveAura.Play();
                redWaveSpark1.Play();
                redWaveSpark2.Play();


                redWave.Play();
                redWaveSpark1.Play();
                redWaveSpark2.Play();
            }
        }
        else
        {
            redWave.Stop();
            redWaveAura.Stop();
            redWaveSpark1.Stop();
            redWaveSpark2.Stop();
        }




        if (owner.isSpeedBoost && owner.isGrounded)
        {
            // A charge boost keeps the tailgate wave from starting, so it does not overlap the red
            // wave.
            if (!taigateWave.isPlaying && !owner.isChargeBoosted)
                taigateWave.Play();
            taigateWave.startSpeed = wideLength;

            nitroTrailSourceA.SetActive(true);
            nitroTrailSourceB.SetActive(true);



            nitroLightning.Play();
            nitroBoosterA.Play();
            nitroBoosterB.Play();
        }
        else
        {
            nitroTrailSourceA.SetActive(false);
            nitroTrailSourceB.SetActive(false);


            nitroLightning.Stop();
            nitroBoosterA.Stop();
            nitroBoosterB.Stop();

            nitroLightning.emissionRate = 0;

            // A follow boost shows the tailgate wave only when no speed boost is running and there
            // is no charge boost.
            if (owner.isFollowBoost && owner.isGrounded && owner.isChargeBoosted == false)
            {
                if (!taigateWave.isPlaying)
                    taigateWave.Play();
                taigateWave.startSpeed = wideLength;
            }
            else
            {
                taigateWave.Stop();
            }
        }

        if (owner.isGrounded)
        {
            if (owner.isTurboBoost)
            {
                turboBooster.SetActive(true);
            }
            else
            {
                turboBooster.SetActive(false);
            }
        }
        else
        {
            turboBooster.SetActive(false);
        }




        // Rim spark emission is written only when the flat-tire state changes: 300 when flat, 0
        // otherwise.
        if (owner.isFlatTire != tempIsRim)
        {
            tempIsRim = owner.isFlatTire;
            foreach (ParticleSystem ps in list_rimsparkParticle)
            {
                ps.emissionRate = tempIsRim ? 300 : 0;
            }
        }

        if (owner.isShielded != tempIsShield)
        {
            tempIsShield = owner.isShielded;
            shield.SetActive(tempIsShield);
            // Losing the shield spawns a break effect at the shield's position, parented alongside
            // it.
            if (!shield.activeSelf)
            {
                GameObject fxShieldBreak = (GameObject)Instantiate(FX_ShieldBreak, shield.transform.position, FX_ShieldBreak.transform.rotation);
                fxShieldBreak.transform.parent = shield.transform.parent;
            }
        }

        // Smoke starts below half HP and thickens as HP falls, capped at 50. An HP ratio of 0.49
        // gives about 11.3, 0.25 gives 43.3 and 0.1 would give 63.3, which is clamped to 50.
        if (owner.currentHp < (owner.maxHP / 2))
        {
            float emS = (-133.33f * owner.currentHp / owner.maxHP) + 76.667f;
            dmgSmoke.emissionRate = emS > 50 ? 50 : emS;

            if (owner.currentHp <= 0)
            {
                dmgFire.SetActive(true);
            }
        }
        else
        {
            dmgSmoke.emissionRate = 0;
        }
    }
    public void doPlayerCar()
    {
        float carSpeed = PlayerCar.instance.getSpeed();


        // From speed 67, dust plays with a start speed that falls with speed; at 80 it is about
        // -47.48.
        if (carSpeed >= 67f)
        {
            if (!highSpeedDust.isPlaying)
            {
                highSpeedDust.Play();
            }
            highSpeedDust.startSpeed = carSpeed * -0.65217f + 4.69565f;
        }
        else
        {
            if (highSpeedDust.isPlaying)
                highSpeedDust.Stop();
        }

        // Flying dust plays only while the car is airborne and at least 3 units high.
        if (PlayerCar.instance.isGrounded() || PlayerCar.instance.transform.position.y < 3)
        {
            flyingDust.Stop();
        }
        else
        {
            if (!flyingDust.isPlaying)
                flyingDust.Play();
        }

        foreach (ParticleSystem ps in tailLight)
        {
            if (carSpeed < 5)
            {
                ps.startSpeed = 0.0f;
            }
            else
            {
                ps.startSpeed = carSpeed * -0.8f + 2.0f;
            }
        }







        if (carSpeed <= 20 || PlayerCar.instance.isGrounded() == false)
        {
            speedparticleA.emissionRate = 0;
            speedparticleB.emissionRate = 0;

            if (flameScroll.isPlaying)
                flameScroll.Stop(true);
        }
        else
        {
            speedparticleA.startLifetime = (-0.002027f * carSpeed) + 0.3527f;
            speedparticleA.startSpeed = 0.27027f * carSpeed + 2.97297f;
            speedparticleA.emissionRate = 0.4054f * carSpeed + 9.459459f;

            if (carSpeed >= 80.5f)
            {
                speedparticleB.startLifetime = (-0.005128f * carSpeed) + 0.6128205f;
                speedparticleB.startSpeed = 1.02564f * carSpeed + -62.5641f;
                speedparticleB.emissionRate = 1.02564f * carSpeed + -62.5641f;

                if (!flameScroll.isPlaying)
                    flameScroll.Play(true);
            }
            else
            {
                speedparticleB.emissionRate = 0;
                if (flameScroll.isPlaying)
                    flameScroll.Stop(true);
            }

        }




        float particleLength = carSpeed * 0.935f - 18;

        if ((PlayerCar.instance.isChargeBoosted() || PlayerCar.instance.isInvinceable()) && PlayerCar.instance.isGrounded())
        {
            redWave.startSpeed = particleLength;
            if (!redWave.isPlaying)
            {

                redWave.Play();
                redWaveAura.Play();
                redWaveSpark1.Play();
                redWaveSpark2.Play();


                redWave.Play();
                redWaveSpark1.Play();
                redWaveSpark2.Play();
            }
        }
        else
        {
            redWave.Stop();
            redWaveAura.Stop();
            redWaveSpark1.Stop();
            redWaveSpark2.Stop();
        }




        if (PlayerCar.instance.mNitro.isSpeedBoost() && PlayerCar.instance.isGrounded())
        {
            if (!taigateWave.isPlaying && !PlayerCar.instance.isChargeBoosted())
                taigateWave.Play();
            taigateWave.startSpeed = particleLength;

            nitroTrailSourceA.SetActive(true);
            nitroTrailSourceB.SetActive(true);



            nitroLightning.Play();
            nitroBoosterA.Play();
            nitroBoosterB.Play();
        }
        else
        {
            nitroTrailSourceA.SetActive(false);
            nitroTrailSourceB.SetActive(false);


            nitroLightning.Stop();
            nitroBoosterA.Stop();
            nitroBoosterB.Stop();

            nitroLightning.emissionRate = 0;

            // The player's follow boost counts only when followBoost is above 1.
            if (PlayerCar.instance.followBoost > 1f && PlayerCar.instance.isGrounded() && PlayerCar.instance.isChargeBoosted() == false)
            {
                if (!taigateWave.isPlaying)
                    taigateWave.Play();
                taigateWave.startSpeed = particleLength;
            }
            else
            {
                taigateWave.Stop();
            }
        }

        if (PlayerCar.instance.isGrounded())
        {
            if (PlayerCar.instance.getTurbo())
            {
                turboBooster.SetActive(true);
            }
            else
            {
                turboBooster.SetActive(false);
            }
        }
        else
        {
            turboBooster.SetActive(false);
        }




        // Rim sparks play while the tire is flat. Their speed is 15 minus car speed, so speed 40
        // gives -25, and the list needs at least four entries.
        if (PlayerCar.instance.getTireState())
        {
            tempIsRim = PlayerCar.instance.getTireState();
            if (!list_rimsparkParticle[0].isPlaying)
            {
                foreach (ParticleSystem ps in list_rimsparkParticle)
                {
                    ps.Play();
                }
            }
            float rimSparkSpeed = -carSpeed + 15;

            list_rimsparkParticle[0].startSpeed = rimSparkSpeed;
            list_rimsparkParticle[1].startSpeed = rimSparkSpeed;
            list_rimsparkParticle[2].startSpeed = rimSparkSpeed;
            list_rimsparkParticle[3].startSpeed = rimSparkSpeed;
        }
        else
        {
            if (list_rimsparkParticle[0].isPlaying)
            {
                foreach (ParticleSystem ps in list_rimsparkParticle)
                {
                    ps.Stop();
                }
            }
        }


        // Changes are detected through PlayerCar.getShield, and the break effect is spawned the
        // same way as for opponents.
        if (PlayerCar.instance.getShield() != tempIsShield)
        {
            tempIsShield = PlayerCar.instance.getShield();
            shield.SetActive(tempIsShield);
            if (!shield.activeSelf)
            {
                GameObject fxShieldBreak = (GameObject)Instantiate(FX_ShieldBreak, shield.transform.position, FX_ShieldBreak.transform.rotation);
                fxShieldBreak.transform.parent = shield.transform.parent;
            }
        }

        if (CarHP.currentHp < (CarHP.maxHP / 2))
        {
            float emS = (-133.33f * CarHP.currentHp / CarHP.maxHP) + 76.667f;
            dmgSmoke.emissionRate = emS > 50 ? 50 : emS;

            if (CarHP.currentHp <= 0)
            {
                dmgFire.SetActive(true);
            }
        }
        else
        {
            dmgSmoke.emissionRate = 0;
            // Unlike smoke, fire is switched back off once HP is at half or above again.
            if (dmgFire.activeSelf)
            {
                dmgFire.SetActive(false);
            }
        }
    }
}
