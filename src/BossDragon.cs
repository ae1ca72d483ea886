using System.Collections;
using UnityEngine;

/// <summary>
///   Is the view for the boss Dragon
/// </summary>
public class BossDragon : MonoBehaviour
{



    public ParticleEmitter fireParticle;                //The fire particle


    private float fireSizeMaxTarget;                    // Is the fire size target
    private float yVelocityTarget;                      // Is the velocity target on the ordinate axis


    private void Start()
    {
        // Starts the fire at its targets, which are zero until spitsFire runs, so the dragon
        // begins with no visible fire.
        fireParticle.maxSize = fireSizeMaxTarget;
        fireParticle.minSize = fireSizeMaxTarget;
        fireParticle.localVelocity = new Vector3(0,yVelocityTarget, 0);
    }



    private void Update()
    {

        // Size moves by one unit per frame toward the target, so it is frame-rate dependent; a
        // non-integer gap makes it step past the target and back.
        if (fireSizeMaxTarget > fireParticle.maxSize)
        {
            fireParticle.maxSize = fireParticle.maxSize + 1;
            fireParticle.minSize = fireParticle.minSize + 1;

        }
        else if (fireSizeMaxTarget < fireParticle.maxSize)
        {
            fireParticle.maxSize = fireParticle.maxSize - 1;
            fireParticle.minSize = fireParticle.minSize - 1;
        }



        // Eases velocity 10% of the remaining gap each frame toward the target.
        fireParticle.localVelocity = Vector3.Lerp(fireParticle.localVelocity, new Vector3(0, yVelocityTarget, 0), 0.1f);
    }
    

    /// <summary>
    /// Shoots a fire.
    /// </summary>
    /// <param name="pXPosition">The x position to shoot</param>
    public void spitsFire(float pXPosition)
    {
        fireSizeMaxTarget = 3.0f;
        yVelocityTarget = -10f;
        // The fire shuts itself off after one second; calling again restarts that timer.
        StopAllCoroutines();
        StartCoroutine(waitAndStopFire());
        iTween.MoveTo(this.gameObject, iTween.Hash(new object[] { "x", pXPosition, "time", 0.2f }));
       

       
    }

    IEnumerator waitAndStopFire()
    {
        yield return new WaitForSeconds(1.0f);
        stopFire();
       
    }

    
    /// <summary>
    /// Makes the dragon stop firing
    /// </summary>
    public void stopFire() 
    {
        fireSizeMaxTarget = 0.0f;
        yVelocityTarget = 0f;
    }
    
}
