using UnityEngine;

/// <summary>
///   Is the view class that represents a life in the life bar.
/// </summary>
public class Life : MonoBehaviour
{
    public Sprite spriteNoLife;         // Is the empty life sprite
    public Sprite spriteLife;           // Is the extra life sprite

    /// <summary>
    /// Starts active; changing it only through setActive keeps the sprite in step.
    /// </summary>
    private bool mActive = true;        // Defines if this life is active or not

   


    /// <summary>
    ///  Activate or deactivate this life .
    /// </summary>
    /// <param name="pActive">Is the desired state.</param>
    public void setActive(bool pActive)
    {
        mActive = pActive;
     
        if(pActive)
        {
            GetComponent<SpriteRenderer>().sprite = spriteLife;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = spriteNoLife;
        }

        // Stops running tweens first so repeated toggles do not stack punch animations.
        iTween.Stop(gameObject);
        iTween.PunchScale(gameObject, new Vector3(1.0f, -0.2f, 0f), 0.8f);
        // Restores full opacity in case a fade left the life transparent.
        iTween.FadeTo(gameObject, iTween.Hash(new object[] { "a", 1.0f, "time", 0.5f }));
    }


    /// <summary>
    /// Gets the state of this life.
    /// </summary>
    /// <returns>The state.</returns>
    public bool isActive()
    {
        return mActive;
    }
}
