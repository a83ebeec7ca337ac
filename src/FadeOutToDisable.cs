/*
 * Fires the animator's fade-out trigger, waits one clip's length, then deactivates the GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeOutToDisable : MonoBehaviour
{
    private Animator animator;
    [SerializeField] AnimationClip clip;

    bool fadeOutFinished;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void FadeOutDisable()
    {
        StartCoroutine(PlayFadeOut());
    }

    IEnumerator PlayFadeOut()
    {
        animator.SetTrigger("fadeOutDisable");
        // Deactivation only lines up with the fade's end if this clip is the one the trigger
        // plays.
        yield return new WaitForSeconds(clip.length);

        gameObject.SetActive(false);


        yield break;
    }
}
