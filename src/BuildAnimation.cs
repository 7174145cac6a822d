/*
 * Plays a sprite animation on an Image at random intervals, or shows a lock sprite. In Idle it
 * waits a random time between the min and max settings while showing frame 0. Play then steps
 * through animationSprites, one frame per frameTimeInSeconds, and returns to Idle after the last
 * frame. Lock holds the lock sprite until LockBuilding(false) restarts the idle wait. idleTime is
 * the countdown for both the idle wait and each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildAnimation : MonoBehaviour
{
    #region enums

    protected enum AnimationState
    {
        Idle,
        Play,
        Lock,
    }
    #endregion

    #region serData

    [SerializeField]
    private float idleMinTimeInSeconds = 1;
    [SerializeField]
    private float idleMaxTimeInSeconds = 2;
    [SerializeField]
    private float frameTimeInSeconds = 0.1f;
    [SerializeField]
    private List<Sprite> animationSprites;
    [SerializeField]
    private Sprite lockSprite;
    [SerializeField]
    private Image imageToAnim;

    private AnimationState currentAnimationState = AnimationState.Idle;
    protected float idleTime = 0;
    #endregion

    private int currentFrame;

    void Start()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        switch (currentAnimationState)
        {
            case AnimationState.Idle:
                // A fresh random wait is drawn on every entry into Idle, so plays are spread out,
                // e.g. 1 to 2 seconds apart with the defaults.
                idleTime = Random.Range(idleMinTimeInSeconds, idleMaxTimeInSeconds);
                SetFirstFrame();
                break;

            case AnimationState.Play:
                idleTime = frameTimeInSeconds;
                SetFirstFrame();
                break;

            case AnimationState.Lock:
                SetLockSprite();
                break;
        }
    }

    /// <summary>
    /// Unlocking goes back to Idle and draws a new wait; while locked, Update advances nothing
    /// because it has no Lock case.
    /// </summary>
    public void LockBuilding(bool locked)
    {
        currentAnimationState = locked ? AnimationState.Lock : AnimationState.Idle;
        UpdateView();
    }

    public void Update()
    {
        switch (currentAnimationState)
        {
            case AnimationState.Idle:
                idleTime -= Time.deltaTime;

                if (idleTime <= 0)
                {
                    currentAnimationState = AnimationState.Play;
                    UpdateView();
                }
                break;

            case AnimationState.Play:
                idleTime -= Time.deltaTime;

                if (idleTime <= 0)
                {
                    currentFrame++;
                    if (animationSprites != null)
                    {
                        // With 4 sprites and 0.1-second frames, frames 1, 2 and 3 appear at 0.1,
                        // 0.2 and 0.3 seconds; at 0.4 the index reaches 4, so the animation ends
                        // and frame 0 shows again.
                        if (currentFrame >= animationSprites.Count)
                        {
                            currentAnimationState = AnimationState.Idle;
                            UpdateView();
                        }
                        else
                        {
                            idleTime = frameTimeInSeconds;
                            SetNewAnimationFrame(currentFrame);
                        }
                    }
                }
                break;
        }
    }

    private void SetFirstFrame()
    {
        currentFrame = 0;
        if (imageToAnim && (animationSprites != null) && (animationSprites.Count > 0))
        {
            imageToAnim.sprite = animationSprites[0];
        }

    }
    private void SetLockSprite()
    { 
        currentFrame = 0;
        if (imageToAnim != null && lockSprite != null)
        {
            imageToAnim.sprite = lockSprite;
        }
    }

    protected void SetNewAnimationFrame(int frameIndex)
    {
        if (imageToAnim && (animationSprites != null) && (frameIndex < animationSprites.Count))
        {
            imageToAnim.sprite = animationSprites[frameIndex];
        }
    }
}
