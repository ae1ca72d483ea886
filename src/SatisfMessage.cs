/*
 * Shows a floating text with a "+value" figure. After the given delay it grows in vertically, and
 * one second after that delay it flattens out. At that same moment it plays a particle burst and
 * destroys itself.
 */
using UnityEngine;

public class SatisfMessage : MonoBehaviour
{
    const float defaultDelay = 1;
    public TextMesh message;
    public TextMesh satisValue;
    public ParticleSystem particleSys;

    public void init(string pText, int pvalue, float pDelay)
    {
        message.text = pText;
        satisValue.text = "+" + pvalue.ToString();

        iTween.ScaleFrom(this.gameObject, iTween.Hash("y", 0.0f, "time", 0.5f, "easeType", "easeOutBack", "delay", pDelay));
        iTween.ScaleTo(this.gameObject, iTween.Hash("y", 0.0f, "time", 0.1f, "easeType", "easeOutBack", "delay", pDelay + 1f));

        // Fires when the collapse tween starts, so the particles begin as the text vanishes.
        Invoke("hide", 1f + pDelay);
    }

    public void hide()
    {
        particleSys.Play();
        Destroy(gameObject, 1.5f);
    }
}
