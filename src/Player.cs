/*
 * Represents one board token. It tracks its step Index along the path (-1 means at home), whether
 * it is out (IsActive) and whether it is done (IsFinished). IsWalk decides whether a dice value
 * may move it. ActiveMe and DeActiveMe make it clickable and run a pulsing-scale coroutine.
 * SetScale and SetLocalPosition record the layout values so the pulse and its reset return to the
 * size SetChild assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Player : MonoBehaviour
{
    public int Index;
    public bool IsActive;
    public bool IsFinished;
    public int PlayerID;
    public Vector3 StartPos;
    public Gesture Gesture;
    public int MyOwnID;
    public Transform Parent;

    private float animationTime = 0.5f;
    public float animationSpeed = 3f;
    private RectTransform rectTransform;
    private Image image;

    [HideInInspector]
    public Vector3 currentScale;
     [HideInInspector]
    public Vector3 currentPosition;
    
    private Coroutine activate_Animation;
    private void Awake()
    {
        rectTransform = this.GetComponent<RectTransform>();
        image =this.GetComponent<Image>();
    }

    void Start()
    {
        // The home position and parent are captured once here, so SetMeAsStart only works after
        // Start has run.
        StartPos = this.transform.position;
        Parent = this.transform.parent;
       
         currentScale = Vector3.one;
    }

    public void SetMeAsStart()
    {
        transform.SetParent(Parent);
        transform.DOMove(StartPos, 0.1f);
        
        SetScale(Vector3.one);
         
        // An Index of -1 marks the token as back at home.
        Index = -1;
        IsActive = false;
    }

    public void DisableToken()
    {
        image.raycastTarget = false;
    }

    /// <summary>
    /// A home token may leave only on a 6 or a 1. An active token may move only if it would not
    /// pass step 56.
    /// </summary>
    public bool IsWalk(int val)
    {
        if (IsFinished)
        {
            return false;
        }
        if (!IsActive)
        {
            if (val == 6 || val == 1)
            {
                return true;
            }
        }
        if (IsActive)
        {
            // For example, with Index 52 a roll of 4 reaches 56 and is allowed, while a roll of 5
            // gives 57 and is refused.
            if (Index + val <= 56)
            {
                return true;
            }
        }
        return false;
    }

    [ContextMenu("ActivateMe")]
    public void ActiveMe()
    {
        image.raycastTarget = true;
        activate_Animation=StartCoroutine(ActivateAnimation(currentScale));
    }

    public void DeActiveMe()
    {
        image.raycastTarget = false;
       // StopAllCoroutines ends every pulse at once, including extra ones started by repeated
       // ActiveMe or ActivetOfOther calls, then restores the recorded scale.
       StopAllCoroutines();
       rectTransform.localScale = currentScale;
    }

    /// <summary>
    /// Starts the same pulse as ActiveMe but leaves raycastTarget unchanged, so the token is
    /// highlighted without becoming clickable.
    /// </summary>
    public void ActivetOfOther()
    {
      activate_Animation=StartCoroutine(ActivateAnimation(currentScale));
    }
    public void DeActivetOfOther()
    {
        StopAllCoroutines();
       rectTransform.localScale = currentScale;
    }
    public void SetScale(Vector3 targetScale)
    {
        currentScale=targetScale;
        rectTransform.localScale =targetScale;
    }
    public void SetLocalPosition(Vector3 targetPosition)
    {
        currentPosition=targetPosition;
        rectTransform.localPosition =targetPosition;
    }
    IEnumerator ActivateAnimation(Vector3 baseScale)
    {
        Vector3 targetScale = new Vector3(baseScale.x+0.2f, baseScale.y+0.2f,baseScale.z+0.2f);
        while (true)
        {
            // PingPong swings between 0 and 1 and back every 2/animationSpeed seconds (about 0.67
            // s at 3). At a base scale of 1, the token therefore oscillates between 1 and 1.2.
            rectTransform.localScale = Vector3.Lerp(baseScale,targetScale, Mathf.PingPong( Time.time * animationSpeed, 1));

            yield return null;
        }
    }
}
