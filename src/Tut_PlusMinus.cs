/*
 * Loops a cross-fade between the plus and minus renderers, setting the text to "-1" or "+1" after
 * each fade and holding for one second between fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class Tut_PlusMinus : MonoBehaviour {

	public SkeletonAnimation _bubble;
	public Text _text;
    public GameObject plus;
    public GameObject minus;


    void OnEnable () 
	{
		StartCoroutine(Anim_Swap());		
	}

	IEnumerator Anim_Swap()
	{
		while (true)
		{
            float percent = 0;
            while (percent < 1.0f)
			{
				// At a rate of 3 per second, each fade lasts about a third of a second; at 60 fps,
				// for example, percent rises by about 0.05 per frame.
				percent += Time.deltaTime * 3f;
                plus.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, 1.0f - percent));
                minus.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, percent));
                yield return null;
			}

			_text.text = "-1";
			percent = 0;
			yield return new WaitForSeconds(1f);

            while (percent < 1.0f) 
			{
				percent += Time.deltaTime * 3f;
                minus.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, 1.0f - percent));
                plus.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, percent));
                yield return null;
			}

			_text.text = "+1";

			yield return new WaitForSeconds(1f);
		}
	}
}
