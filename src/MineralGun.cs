using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Class representing the Mineral Gun
/// </summary>
public class MineralGun : MonoBehaviour
{

    /// <summary>
    /// The number of mineral that can be held by the gun
    /// </summary>
    public const short NB_MINERAL_IN_QUEUE = 4;

    /// <summary>
    ///   It's the prefab of a mineral.
    /// </summary>
    public Mineral mineralPrefab;

    /// <summary>
    /// The top part of the gun
    /// </summary>
    public Transform rotateGun;

    /// <summary>
    /// The bottom part of the gun
    /// </summary>
    public Transform bgGun;

    /// <summary>
    /// Indicates if the gun can launch a mineral
    /// </summary>
    private bool canLaunchMineral;


    /// <summary>
    /// List of minerals on the queue
    /// </summary>
    public Mineral[] mineralsQueue;

    /// <summary>
    /// List of positions for the minerals in the queue
    /// </summary>
    public Vector3[] mineralsPosition;
 
    /// <summary>
    /// The sprites shown during skill gem effects, bottom part
    /// </summary>
    public Sprite[] bgGunSkill;

    /// <summary>
    /// The sprites shown during skill gem effects, top part
    /// </summary>
    public Sprite[] coverGunSkill;

    /// <summary>
    /// Is associated to the main class.
    /// </summary>
    private Game game;

    /// <summary>
    ///   Keeps in mind the initial position to reinitializes rotateGun position after punch animation.
    /// </summary>
    private Vector3 rotateGunInitPosition;

    private bool firstLaunch = true;



    /// <summary>
    /// Sets ids for the different minerals in the queue
    /// </summary>
    public void init()
    {
        // Covers NB_MINERAL_IN_QUEUE + 1 entries (0 to 4), so mineralsQueue must hold five
        // minerals; each one further back is 10% smaller.
        for (int i = 0; i <= NB_MINERAL_IN_QUEUE; i++)
        {
            mineralsQueue[i].setNature(getNature());
            iTween.ScaleTo(mineralsQueue[i].gameObject, iTween.Hash(new object[] { "x", 1.0f - i * 0.1f, "y", 1.0f - i * 0.1f, "time", 0.3f }));
        }
    }


    /// <summary>
    /// Sets ids for the different minerals in the queue, following a specified order
    /// </summary>
    /// <param name="pMinerals">Values of items in the queue</param>
    public void init(int[] pMinerals)
    {
        // pMinerals needs at least five entries for the same reason.
        for (int i = 0; i <= NB_MINERAL_IN_QUEUE; i++)
        {
            mineralsQueue[i].setNature((short)pMinerals[i]);
            iTween.ScaleTo(mineralsQueue[i].gameObject, iTween.Hash(new object[] { "x", 1.0f - i * 0.1f, "y", 1.0f - i * 0.1f, "time", 0.3f }));
        }
    }


    /// <summary>
    /// Displays the animation of the gun when it appears.
    /// </summary>
    public void displayAppearsAnim()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash(new object[] { "x", TuesdayCamera.getXLeftBorder(), "y", 3.66f, "delay", 0.2f, "time", 0.3f, "easeType", "spring" }));
        // Launching is enabled only when the intro rotation finishes, through enableFirstLaunch.
        iTween.RotateFrom(rotateGun.gameObject, iTween.Hash(new object[] { "z", 180, "time", 0.5f, "delay", 0.5f, "easeType", "spring","onComplete", "enableFirstLaunch","onCompleteTarget", this.gameObject }));
            
    }




    /// <summary>
    ///  Called when created.
    /// </summary>
 
    private void Start()
    {
        game = Camera.main.GetComponent<Game>();
        // Five positions; they stay at zero until enableFirstLaunch records the queue's positions
        // after the intro.
        mineralsPosition = new Vector3[NB_MINERAL_IN_QUEUE + 1];
        
        if(Blacksmith.Instance.getSkillLevel(3) > 0) //MAGMA
        {
            updateDisplayFromSkill(Blacksmith.Instance.getSkillLevel(3));
        }     
    }


    /// <summary>
    /// Updates the appearance of the mineral gun following skill status.
    /// </summary>
    /// <param name="pSkillLevel">The level of the skill on magma mining level</param>
    public void updateDisplayFromSkill(short pSkillLevel)
    {
        // Skill level is 1-based: level 1 uses sprite index 0.
        rotateGun.GetComponent<SpriteRenderer>().sprite = coverGunSkill[pSkillLevel - 1];
        bgGun.GetComponent<SpriteRenderer>().sprite = bgGunSkill[pSkillLevel - 1];
    }


    /// <summary>
    ///  Creates a new mineral and puts it on the queue.
    /// </summary>
    private void createNewMineral()
    {
        int firstNatureMineralPosition = -1;
        for (int i = 0; i < NB_MINERAL_IN_QUEUE; i++)
        {

            // Shifts each mineral one place toward the front; the loop stops before the last slot,
            // which gets the new mineral below.
            moveMineral(i + 1, i);
            if (mineralsQueue[i].getNature() > 1 && firstNatureMineralPosition == -1)
            {
                // Records 4 minus the index of the first mineral with nature above 1; only whether
                // it was found is used later.
                firstNatureMineralPosition = 4 - i;
            }
            // Launch is re-enabled here, so another shot is possible only after the previous
            // shot's move completes and this runs.
            canLaunchMineral = true;
        }


        // Minerals come from the object pool and are hidden until moveMineral shifts them forward.
        Mineral mineral = GameObjectPoolManager.getObject(mineralPrefab.gameObject).GetComponent<Mineral>();
        TransformUtils.setDisplay(mineral.transform, false);
        mineral.transform.parent = this.transform;
        mineral.setNature(getNature());
        mineral.GetComponent<Renderer>().sortingLayerName = "board";
        mineral.GetComponent<Renderer>().sortingOrder = 1;


        mineralsQueue[NB_MINERAL_IN_QUEUE] = mineral;
        iTween.MoveTo(mineral.gameObject, mineralsPosition[NB_MINERAL_IN_QUEUE], 0.1f);
        iTween.Stop(gameObject);
        transform.localScale = new Vector3(1, 1, 1);
        

        if (firstNatureMineralPosition != -1)
        { 

        }
        else
        {
            rotateGun.transform.localScale = new Vector3(1, 1, 1);
        }
    }


    /// <summary>
    /// Moves the mineral at the desired new position.
    /// </summary>
    /// <param name="pOldPos">The old position of the mineral.</param>
    /// <param name="pNewPos">The new position of the mineral.</param>
    private void moveMineral(int pOldPos, int pNewPos)
    {
        Mineral oldMineral = mineralsQueue[pOldPos];
        // Only animates when both the source and the target entries exist; the reference is copied
        // forward either way.
        if (mineralsQueue[pNewPos] != null && oldMineral != null)
        {
            // The front entry grows to full size with an elastic ease; the others scale down 10%
            // per place.
            if(pNewPos != 0)
            {
                iTween.MoveTo(oldMineral.gameObject, iTween.Hash(new object[] { "x", mineralsPosition[pNewPos].x, "y", mineralsPosition[pNewPos].y, "time", 0.2f, "easeType", "spring" }));
                iTween.ScaleTo(oldMineral.gameObject, iTween.Hash(new object[] { "x", 1.0f - pNewPos * 0.1f, "y", 1.0f - pNewPos * 0.1f, "time", 0.2f }));
            }
            else
            {
                iTween.MoveTo(oldMineral.gameObject, mineralsPosition[pNewPos], 0.1f);
                iTween.ScaleTo(oldMineral.gameObject, iTween.Hash(new object[] { "x", 1.0f, "y", 1.0f, "time", 0.2f ,"easeType", "easeOutElastic" }));
            }

            TransformUtils.setDisplay(oldMineral.transform, true);
        }

        mineralsQueue[pNewPos] = oldMineral;

    }


    /// <summary>
    /// Enables launch after the gun is shot.
    /// </summary>
    private void enableLaunch()
    {
        canLaunchMineral = true;
        transform.localScale = new Vector3(1, 1, 1);

    }


    /// <summary>
    ///    Enables first launch once the intro animation is ended.
    /// </summary>
    private void enableFirstLaunch()
    {
        if (firstLaunch)
        {
            firstLaunch = false;
            canLaunchMineral = true;
            for (int i = 0; i <= NB_MINERAL_IN_QUEUE; i++)
            {
                mineralsPosition[i] = new Vector3(mineralsQueue[i].transform.position.x,mineralsQueue[i].transform.position.y,mineralsQueue[i].transform.position.z);
                
            }

        }
        // Recorded on every call, including after the first, so launchMineral restores the gun to
        // this position.
        rotateGunInitPosition = rotateGun.transform.localPosition;
    }


    /// <summary>
    ///  Gets whether the player can launch mineral or not
    /// </summary>
    /// <returns>True if the player can launch mineral</returns>
    public bool isLaunchEnable()
    {
        return canLaunchMineral && !game.gameIsOver();
    }

    /// <summary>
    /// Gets the nature of the mineral in the gun.
    /// </summary>
    /// <returns>The nature of the mineral.</returns>
    private short getNature()
    {
        return Blacksmith.Instance.getMineralNatureForGun();
    }


    /// <summary>
    ///    Launches the mineral.
    /// </summary>
    /// <param name="pPosition">The position where the mineral if going to.</param>
    public void launchMineral(Vector3 pPosition)
    {
        
        Mineral currentMineral = mineralsQueue[0];
        // Ignored until the queue is refilled; this stops a double shot during the flight.
        if (canLaunchMineral)
        {
            canLaunchMineral = false;


            if (currentMineral.GetComponent<TrailRenderer>() != null)
            {
                currentMineral.GetComponent<TrailRenderer>().enabled = true;
            }
            rotateGun.transform.rotation = lookat(rotateGun.transform.position, pPosition, Vector3.right);

            currentMineral.transform.GetComponent<Renderer>().sortingLayerName = "UI";
            // Detached from the gun so moving the gun does not drag the flying mineral.
            currentMineral.transform.parent = null;
            iTween.Stop(currentMineral.gameObject);
            currentMineral.transform.localScale = new Vector3(1f, 1f, 1f);
            iTween.PunchScale(rotateGun.gameObject, iTween.Hash(new object[] { "x", -0.5f, "y", 0.5f, "time", 0.8f }));

            // The flight lasts 0.02 s, and the queue refill runs on completion.
            iTween.MoveTo(currentMineral.gameObject, iTween.Hash(new object[] { "x", pPosition.x, "y", pPosition.y, "time", 0.02f, "onComplete", "createNewMineral", "onCompleteTarget", this.gameObject }));

            // Nature 1 uses a light sound with random pitch; heavier natures use a separate sound.
            if (currentMineral.getNature() == 1)
            {
                game.playSound(SoundManager.SOUND_ID.LAUNCH_MINERAL, UnityEngine.Random.Range(0.5f, 1.5f));
            }
            else
            {
                game.playSound(SoundManager.SOUND_ID.LAUNCH_HEAVY_MINERAL);
            }
           
            rotateGun.transform.localPosition = rotateGunInitPosition;

        }
    }


    /// <summary>
    /// Calculates the quaternion corresponding to an angle thanks to the position of two objects
    /// </summary>
    /// <param name="from">The first position</param>
    /// <param name="target">The second position</param>
    /// <param name="forwardDirection">TThe direction of the target </param>
    /// <returns>The quaternion</returns>
    public static Quaternion lookat(Vector3 from , Vector3 target, Vector3 forwardDirection)
    {
        Vector3 relativeTargetPos = target - from;
        // Rotation that turns forwardDirection toward the target; the result is undefined when the
        // two points are equal.
        Quaternion targetRot = Quaternion.FromToRotation(forwardDirection, relativeTargetPos);
        return  targetRot;
    }


    /// <summary>
    ///     Displays the animation when the gun cannot launch a mineral (a slot already has a mineral inside).
    /// </summary>
    public void displayCantLaunchAnim()
    {
        iTween.PunchRotation(rotateGun.gameObject, iTween.Hash(new object[] { "z", -150f, "time", 1f }));
    }

    /// <summary>
    /// Returns the mineral under the mineral gun in the queue
    /// </summary>
    /// <returns>The actual mineral</returns>
    public Mineral getCurrentMineral()
    {
        return mineralsQueue[0];
    }
}
