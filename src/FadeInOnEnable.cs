/*
 * Plays an animation clip by name each time the object is enabled, and resets its image and child
 * text colors when it is disabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FadeInOnEnable : MonoBehaviour
{
    Animator animator;
    Image myImage;
    TextMeshProUGUI myText;
    [SerializeField]
    AnimationClip clip;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        myImage = GetComponent<Image>();
        myText = GetComponentInChildren<TextMeshProUGUI>();
    }

    void Start()
    {
        // Start runs once, after the first OnEnable, so this clear applies only on the first
        // showing.
        myImage.color = Color.clear;
        myText.color = Color.clear;
    }

    private void OnEnable()
    {
        animator.Play(clip.name);
    }

    private void OnDisable()
    {
        // Restores opaque colors, so the next enable begins from visible colors.
        myImage.color = Color.white;
        myText.color = Color.black;
    }
}
