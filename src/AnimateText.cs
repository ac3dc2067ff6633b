/*
 * Animates a UI Text as a cycle of dots while the coroutine runs, used as a "Calculating"
 * indicator that stops on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class AnimateText : MonoBehaviour
{
    private Text thisText;
    // Start is called before the first frame update
    public void Start()
    {
        thisText = GetComponent<Text>();


        print(thisText + " is the text");
    }

    public void startAnimation()
    {
        // Fetches the Text again so a call that arrives before Start has run still has a target.
        thisText = GetComponent<Text>();
        // Starting by name lets stopAnimation stop it with the same string.
        StartCoroutine("Animate");
    }

    public void stopAnimation()
    {
        StopCoroutine("Animate");
    }

    IEnumerator Animate()
    {
        while (true)
        {

            print(thisText.text);
            // The text goes "Calculating." to "Calculating.." to "Calculating..." and then back to
            // one dot; any other starting text just keeps growing.
            if (thisText.text != "Calculating...")
                thisText.text += ".";
            else
                thisText.text = "Calculating.";

            yield return new WaitForSeconds(0.5f);
        }

    }

}
