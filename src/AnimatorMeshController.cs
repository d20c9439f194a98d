/*
 * Each frame, this checks which clip layer 0 of the animator is playing. When the clip changes, it
 * shows or hides each renderer's GameObject using the states table. That table is flat and holds
 * one block of renderers.Count flags for each entry in animationClips.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorMeshController : MonoBehaviour
{
    [SerializeField]
    public Animator animator;

    [SerializeField]
    public List<Renderer> renderers = new List<Renderer>();

    [SerializeField]
    public AnimationClip[] animationClips;

    [SerializeField]
    public bool[] states = new bool[0];

    [SerializeField]
    public bool[] foldOutPositions = new bool[0];

    private AnimationClip currentClip;

    private void Update()
    {
        // Layer 0 must be playing at least one clip, or indexing [0] fails.
        if (animator.GetCurrentAnimatorClipInfo(0)[0].clip != currentClip)
        {
            currentClip = animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            SetRenderersVisibility(currentClip);
        }
    }

    private void SetRenderersVisibility(AnimationClip clip)
    {
        // A clip that is not in animationClips falls back to the block of clip 0.
        int clipIndex = 0;

        for (int i = 0; i < animationClips.Length; i++)
        {
            if (animationClips[i] == clip)
            {
                clipIndex = i;
                break;
            }
        }

        // With 3 renderers and clip index 2, this reads states[6] to states[8] for renderers 0 to
        // 2, so states needs animationClips.Length * renderers.Count entries.
        for (int i = clipIndex * renderers.Count; i < clipIndex * renderers.Count + renderers.Count; i++)
        {
            renderers[i - clipIndex * renderers.Count].gameObject.SetActive(states[i]);
        }
    }
}
