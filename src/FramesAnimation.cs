/*
 * Plays a flip-book animation by stepping a SpriteRenderer through a sprite array.
 * AnimationProcess shows the current frame, advances the index and schedules itself again with
 * Invoke, while the NONE/PLAYING/PAUSED state gates the start, pause, resume and stop calls.
 * Enabling shows frame 0 and starts when DoAutoStart is set, and disabling resets to frame 0 and
 * stops. textureArray must be non-empty and rendererDelegate assigned, or OnEnable throws.
 */
using UnityEngine;

public class FramesAnimation : MonoBehaviour {
	/// <summary>
	/// Only the first instance to wake becomes Instance.
	/// </summary>
	public static FramesAnimation Instance;
	public Sprite[] textureArray; // Array of Textures , for each frame a texture

	public bool useSharedMaterial = true;  // for each frame you can use this same materials and change the texture map
	
    public SpriteRenderer rendererDelegate;

	public bool doLoopAnimation = true;
	public bool DoAutoStart=false;

	private int indexOfTexture = 0; // just index for textures array , @NOTE no need to modify

	public enum AnimationState 
	{
		NONE, PLAYING, PAUSED
	}

	[HideInInspector]public AnimationState currentAnimationState = AnimationState.NONE ; // state of the animation

	private float idealFrameTime = 1.0f / 24;
	private float delayBetweenAnimation = 0; // delay between frame
	public float AnimationSpeed=5;

	public float delayBetweenLoop = 0; // delay between loop

	void Awake()
    {
		if (Instance == null)
        {
			Instance = this;
        }
    }

	void OnEnable()
    {
        // Frame 0 is shown even when the animation does not start.
        rendererDelegate.sprite = textureArray[0];
        if (DoAutoStart == true)
        {
			StartAnimation() ;
        }
    }

	void OnDisable()
    {
        rendererDelegate.sprite = textureArray[0];
        StopAnimation();
    }

	


	private void AnimationProcess()
	{
		SetTextureOfIndex();

		indexOfTexture ++ ;

		// Without looping, nothing further is scheduled, the last frame stays on screen and the state
		// returns to NONE so StartAnimation can play it again.
		if(indexOfTexture == textureArray.Length ) // animation has reached the end
		{
			indexOfTexture = 0;
			
			if (doLoopAnimation == true) // loop animation , reinvoke
			{
				// The loop delay is added once before frame 0 shows again.
				Invoke("AnimationProcess" , delayBetweenAnimation + delayBetweenLoop ) ;
			}
			else
			{
				currentAnimationState = AnimationState.NONE;
			}
			
		}
        else
        {
			Invoke("AnimationProcess" , delayBetweenAnimation  ) ; 
		}

	}

	/// <summary>
	/// Starts the animation.
	/// </summary>
	public void StartAnimation()
	{
		indexOfTexture = 0;

		// Start has no effect beyond resetting the index unless the state is NONE. The frame delay
		// is (1/24) × frame count / AnimationSpeed, so 12 frames at speed 5 give 0.1 s per frame
		// and a 1.2 s cycle, and more frames make each frame slower.
		if (currentAnimationState == AnimationState.NONE)
		{
			// start from zero index the animation
			RevertToInitialState();


			// used to calculate delay between frame or texture animation
			delayBetweenAnimation = idealFrameTime * textureArray.Length / AnimationSpeed;

			currentAnimationState = AnimationState.PLAYING;

			Invoke("AnimationProcess" , delayBetweenAnimation  ) ; // first update will be after delay
		}
	}

	/// <summary>
	/// Pauses the animation.
	/// </summary>
	public void PauseAnimation()
	{
		if (currentAnimationState == AnimationState.PLAYING)
		{
			// The index is kept, so resuming continues from the same frame.
			CancelInvoke("AnimationProcess");
			currentAnimationState = AnimationState.PAUSED;
		}
	}

	/// <summary>
	/// Resumes the animation.
	/// </summary>
	public void ResumeAnimation()
	{
		// The IsInvoking check keeps a second scheduled call from running frames at double rate.
		if (currentAnimationState == AnimationState.PAUSED && !IsInvoking("AnimationProcess"))
		{
			Invoke("AnimationProcess" , delayBetweenAnimation  ) ;
			currentAnimationState = AnimationState.PLAYING;
		}
	}
	
	/// <summary>
	/// Stops the animation.
	/// </summary>
	public void StopAnimation()
	{

			// Stopping cancels the pending frame; the shown sprite is left as it is.
			if (currentAnimationState != AnimationState.NONE)
			{
				CancelInvoke("AnimationProcess");
				currentAnimationState = AnimationState.NONE;
			}
		
	}

	/// <summary>
	/// Reverts the index first animation.
	/// </summary>
	public void RevertToInitialState()
	{
		indexOfTexture = 0;
		SetTextureOfIndex();
	}
	
	/// <summary>
	/// Sets the sprite using index of texture.
	/// </summary>
	private void SetTextureOfIndex()
	{
		if (useSharedMaterial == true)
		{
            
            rendererDelegate.sprite = textureArray[indexOfTexture];
		}
        else
        {
            rendererDelegate.sprite = textureArray[indexOfTexture];
        }
	}
}
