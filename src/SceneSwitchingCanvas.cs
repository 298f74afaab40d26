/*
 * Fades its background from fully transparent to opaque black with DOTween over the given
 * duration, then runs the callback if it is not null.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class SceneSwitchingCanvas : MonoBehaviour 
{
	public Image backgroundImage;
	
    public void Fade(float duration, Action CompletionCallback)
	{
		backgroundImage.color = new Color (backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 0.0f);
		backgroundImage.DOColor(Color.black, duration).OnComplete(()=>
		{
		    if(CompletionCallback != null)
                CompletionCallback.Invoke();

        });
	}
}
