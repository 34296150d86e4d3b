/*
 * Runs one ground-spike eruption each time the object is enabled, then switches itself off.
 * OnEnable resets the timers and picks a spike model and heading at random. Update then steps
 * through phases: a random pre-start wait, rising dirt, Action1 raising the spike, a hold, Action2
 * lowering it, a dirt fade and a last wait. Each timer is clamped at zero so the next phase starts
 * on the following frame.
 */
using UnityEngine;

public class MonsterEntBossSpikeController : MonoBehaviour {
   ExplosionDamage explosionDamage;

   ExplosionPhysicsForce explosionPhysicsForce;

   [SerializeField]
   MyTween.MyTweenPosition myTweenPosition;

   [SerializeField]
   AudioSource spikeSound;

   [SerializeField]
   AudioClip[] spikeClips=new AudioClip[0];

   [SerializeField]
   GameObject[] spikesModels;

   [SerializeField]
   ParticleSystem dirtParticles;

   [SerializeField]
   ParticleSystem blowUpParticles;

   ParticleSystem.EmissionModule dirtParticlesEM;

   [SerializeField]
   float maxDirtEmission=100f;

   [SerializeField]
   float spikeOnTime = 0.5f;

   [SerializeField]
   float spikeOffTime=0.3f;

   /// <summary>
   /// EmissionModule is a struct, but its setters write through to the particle system, so setting
   /// rate on this copy still changes emission.
   /// </summary>
   void SetRate(ParticleSystem.EmissionModule emission,ParticleSystem.MinMaxCurve curve)
   {
    emission.rate=curve;
   }

   public float preStartSpikeDelay=3;

   public float startSpikeDelay=5;

   public float waitDelay=2;

   public float endSpikeDelay=3;

   public float endDirtParticlesDelay=0.5f;

   public float postEndSpikeDelay=1;

   float preStartSpikeTimer;

   float startSpikeTimer;

   float waitTimer;

   float endSpikeTimer;

   float postEndSpikeTimer;

   bool act1;

   bool act2;

   void OnEnable()
   {
    if(myTweenPosition)
    {
     myTweenPosition.enabled=false;
    }

    if(!explosionDamage)
    {
     explosionDamage=GetComponent<ExplosionDamage>();
    }

    if(!explosionPhysicsForce)
    {
     explosionPhysicsForce=GetComponent<ExplosionPhysicsForce>();
    }

    if(dirtParticles)
    {
     dirtParticles.Play();

     dirtParticlesEM=dirtParticles.emission;

     // Dirt plays from the start, but at zero rate until the ramp phase.
     SetRate(dirtParticlesEM,new ParticleSystem.MinMaxCurve(0));
    }

    // A random offset up to preStartSpikeDelay, so spikes enabled together do not all erupt at
    // once.
    preStartSpikeTimer=UnityEngine.Random.Range(0,preStartSpikeDelay);

    startSpikeTimer=startSpikeDelay;

    waitTimer=waitDelay;

    endSpikeTimer=endSpikeDelay;

    postEndSpikeTimer=postEndSpikeDelay;

    act1=false;

    act2=false;

    if(spikesModels.Length>0)
    {
     int curSpInd=UnityEngine.Random.Range(0,spikesModels.Length);
     for(int i=0;i<spikesModels.Length;i++)
     {
      if(i==curSpInd){spikesModels[i].SetActive(true);}
      else{spikesModels[i].SetActive(false);}
     }
    }

    // Any heading, with up to 10 degrees of tilt on x and z.
    transform.rotation=Quaternion.Euler(UnityEngine.Random.Range(-10f,10f),UnityEngine.Random.Range(-180f,180f),UnityEngine.Random.Range(-10f,10f));

    // Without this clamp, a longer dirt delay would leave the fade above zero when the end phase
    // finishes.
    if(endDirtParticlesDelay>endSpikeDelay)
    {
     endDirtParticlesDelay=endSpikeDelay;
    }
   }

   void OnDisable()
   {
   }

   void Update()
   {
    // Without dirtParticles nothing advances, so the spike never erupts or switches itself off.
    if(dirtParticles)
    {
     if(preStartSpikeTimer>0)
     {
      preStartSpikeTimer-=TimeManager.TimeDeltaTime;

      if(preStartSpikeTimer<0)
      {
       preStartSpikeTimer=0;
      }
     }
     else
     if(startSpikeTimer>0)
     {
      startSpikeTimer-=TimeManager.TimeDeltaTime;

      if(startSpikeTimer<0)
      {
       startSpikeTimer=0;
      }

      // Linear ramp: with startSpikeDelay 5 and maxDirtEmission 100, after 2 s the timer is 3 and
      // the rate is 100*(1-3/5)=40. A zero startSpikeDelay skips this branch, so the division
      // never sees zero.
      SetRate(dirtParticlesEM,new ParticleSystem.MinMaxCurve(maxDirtEmission*(1-startSpikeTimer/startSpikeDelay)));
     }
     else
     {
      if(act1==false)
      {
       Action1();

       act1=true;
      }

      if(waitTimer>0)
      {
       waitTimer-=TimeManager.TimeDeltaTime;

       if(waitTimer<0)
       {
        waitTimer=0;
       }
      }
      else
      {
       if(act2==false)
       {
        Action2();

        act2=true;
       }

       if(endSpikeTimer>0)
       {
        endSpikeTimer-=TimeManager.TimeDeltaTime;

        if(endSpikeTimer<0)
        {
         endSpikeTimer=0;
        }

        // Dirt fades only during the first endDirtParticlesDelay seconds of the end phase. With 3
        // and 0.5, a timer of 2.75 gives 100*(0.25/0.5)=50; below 2.5 the rate is zero.
        if(endSpikeTimer>endSpikeDelay-endDirtParticlesDelay)
        {
         SetRate(dirtParticlesEM,new ParticleSystem.MinMaxCurve(maxDirtEmission*((endSpikeTimer-(endSpikeDelay-endDirtParticlesDelay))/(endDirtParticlesDelay))));
        }
        else
        {
         SetRate(dirtParticlesEM,new ParticleSystem.MinMaxCurve(0));
        }
       }
       else
       if(postEndSpikeTimer>0)
       {
        postEndSpikeTimer-=TimeManager.TimeDeltaTime;

        if(postEndSpikeTimer<0)
        {
         postEndSpikeTimer=0;
        }
       }
       else
       {
        // The next enable starts a fresh cycle through OnEnable.
        gameObject.SetActive(false);
       }
      }
     }
    }
   }

   /// <summary>
   /// Stops the dirt, enables damage and force, plays the burst and a sound pitched 0.8–1.2, and
   /// tweens the spike forward over spikeOnTime.
   /// </summary>
   void Action1()
   {
    if(dirtParticles)
    {
     dirtParticles.Stop();
    }

    if(explosionDamage)
    {
     explosionDamage.enabled=true;
    }

    if(explosionPhysicsForce)
    {
     explosionPhysicsForce.enabled=true;
    }

    if(blowUpParticles)
    {
     blowUpParticles.Play();
    }

    if(spikeSound && spikeClips.Length>0)
    {
     spikeSound.pitch=UnityEngine.Random.Range(0.8f,1.2f);

     spikeSound.clip=spikeClips[UnityEngine.Random.Range(0,spikeClips.Length)];

     spikeSound.Play();
    }

		if (myTweenPosition)
		{
			myTweenPosition.SpeedTime=MyTween.MyTweenPosition.SpeedTimeType.Time;

			myTweenPosition.time=spikeOnTime;

			myTweenPosition.PlayForwrd();
		}
   }

   /// <summary>
   /// The reverse of Action1: dirt restarts, damage and force turn off, the sound is pitched lower
   /// and the tween runs backward over spikeOffTime.
   /// </summary>
   void Action2()
   {
    if(dirtParticles)
    {
     dirtParticles.Play();
    }

    if(explosionDamage)
    {
     explosionDamage.enabled=false;
    }

    if(explosionPhysicsForce)
    {
     explosionPhysicsForce.enabled=false;
    }

    if(blowUpParticles)
    {
     blowUpParticles.Play();
    }

    if(spikeSound && spikeClips.Length>0)
    {
     spikeSound.pitch=UnityEngine.Random.Range(0.5f,0.9f);

     spikeSound.clip=spikeClips[UnityEngine.Random.Range(0,spikeClips.Length)];

     spikeSound.Play();
    }

		if (myTweenPosition)
		{
			myTweenPosition.SpeedTime=MyTween.MyTweenPosition.SpeedTimeType.Time;

			myTweenPosition.time=spikeOffTime;

			myTweenPosition.PlayRewers();
		}
   }
}
