/*
 * Plays a Texture2D array as a flip-book by swapping the main texture of one renderer's material
 * on a timer. StartAnimation computes a per-frame delay and queues AnimationProcess through
 * Invoke. Each AnimationProcess call shows one frame, advances the index and queues itself again,
 * so the Invoke queue is the only clock. Pause and Stop cancel that queue, Resume queues it again
 * from the kept index, and enabling or disabling the object starts or stops playback.
 * currentAnimationState gates each entry point so only one chain of invokes runs.
 */
using UnityEngine;

//This script is used to run textures as a frame by frame animation
//attach on any object with a Renderer
public class FramesAnimationX : MonoBehaviour
{
    //This depends on the usage. 
    //Do NOT USE  "shared material"  when your game has  2 or more object with same animation and each one should run dynamically
    public bool useSharedMaterial = true;
    /// <summary>
    /// Set by the first instance to wake; later instances leave it pointing at that first one.
    /// </summary>
    public static FramesAnimationX Instance;
    //The array of textures which will be compile as a frame by frame animation
    public Texture2D[] textureArray;
    //The Renderer whose material will reflect the changes of the texture
    public Renderer rendererDelegate;
    //Should this script attempt to automatically start playing when awake is called
    public bool DoAutoStart;
    //Mention the playing animation "is a loop or not "
    public bool doLoopAnimation = true;
    float idealFrameTime = 0.04166666666666666666666666666667f;//for 24 fps

    //Current state of animation
    [HideInInspector]
    public AnimationState currentAnimationState = AnimationState.NONE;
    public enum AnimationState
    {
        NONE, PLAYING, PAUSED
    }

    //The index of the Texture from which animation to start
    private int indexOfTexture = 0;
    //The delay between the change of Texture [ie. 1/24  for 24fps]
    private float delayBetweenAnimation = 0;

    public float AnimationSpeed = 5;
    /// <summary>
    /// Extra seconds added only to the wait after the last frame, and only when looping.
    /// </summary>
    public float delayBetweenLoop;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void OnEnable()
    {
        if (DoAutoStart)
        {
            StartAnimation();
        }
    }

    void OnDisable()
    {
        StopAnimation();
    }

    void AnimationProcess()
    {
        SetTextureOfIndex();

        indexOfTexture++;

        // After the last index the counter wraps to 0; without looping nothing more is queued, so
        // playback ends showing the final texture and the state returns to NONE for a replay.
        if (indexOfTexture == textureArray.Length)//All textures are played
        {
            indexOfTexture = 0;//Reset to first texture

            if (doLoopAnimation)//Play in loop? then set delay to animate
            {
                Invoke("AnimationProcess", delayBetweenAnimation + delayBetweenLoop);
            }
            else
            {
                currentAnimationState = AnimationState.NONE;
            }
        }
        else
        {
            Invoke("AnimationProcess", delayBetweenAnimation);//Delayed the change of frame
        }
    }

    public void StartAnimation()
    {
        // The reset happens even when already playing or paused, so calling this then only moves
        // the running chain back to the first frame.
        indexOfTexture = 0;//To start frame by frame animation from the first texture
        
        if (currentAnimationState == AnimationState.NONE)
        {
            RevertToInitialState();//To initiate with the start texture

            // Each frame waits idealFrameTime times the frame count divided by AnimationSpeed: 24
            // textures at speed 5 give 0.0417*24/5 = 0.2 s per frame, so adding textures slows
            // every frame.
            delayBetweenAnimation = (idealFrameTime * textureArray.Length)/ AnimationSpeed;
            
            currentAnimationState = AnimationState.PLAYING;
            Invoke("AnimationProcess", delayBetweenAnimation);//Start the frame animation
        }
    }

    public void PauseAnimation()
    {
        if (currentAnimationState == AnimationState.PLAYING)
        {
            CancelInvoke("AnimationProcess"); //Stop on the current frame

            currentAnimationState = AnimationState.PAUSED;//change state
        }
    }

    public void ResumeAnimation()
    {
        // The IsInvoking check keeps a second chain from starting; the next frame appears one full
        // delay after resuming.
        if (currentAnimationState == AnimationState.PAUSED && !IsInvoking("AnimationProcess"))
        {
            Invoke("AnimationProcess", delayBetweenAnimation);//Play the animation from current frame
            currentAnimationState = AnimationState.PLAYING;
        }
    }

    public void StopAnimation()
    {
        if (currentAnimationState != AnimationState.NONE)
        {
            CancelInvoke("AnimationProcess");//Stop playing the animation
            currentAnimationState = AnimationState.NONE;
        }
    }

    public void RevertToInitialState()
    {
        indexOfTexture = 0;//Go to the first frame
        SetTextureOfIndex();
    }

    void SetTextureOfIndex()
    {
        if (useSharedMaterial)
        {
            // sharedMaterial changes the asset that every renderer using it shows, while material
            // gives this renderer its own instance.
            rendererDelegate.sharedMaterial.mainTexture = textureArray[indexOfTexture];
        }
        else
        {
            rendererDelegate.material.mainTexture = textureArray[indexOfTexture];
        }
    }
}
