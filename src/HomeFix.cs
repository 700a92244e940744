/*
 * Moves this object to posDick's position with a bouncing ease on start, then turns on its
 * Animator once the move has had time to finish.
 */
using UnityEngine;
using System.Collections;

public class HomeFix : MonoBehaviour
{
    public Transform posDick;
    public GameObject nen;
	void Start () {
        StartCoroutine(play());

    }


    private IEnumerator play()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", posDick.position, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));
        yield return new WaitForSeconds(0.5f);
        // The Animator stays off until the 0.5 s move ends, so the animation cannot override the
        // tween.
        gameObject.GetComponent<Animator>().enabled = true;
    }


}
