/*
 * Drives tutorial hints. It flashes a single tip object, flashes a group of brush tips while
 * resetting arrow sprites to saved positions, and moves a finger sprite with iTween. The shared
 * flag mIsNeedStopTipEffect is cleared when an effect starts and set by the stop methods, which
 * ends the loops. mIsHaveComplete blocks any new start. Coroutines are started by name so that
 * StopCoroutine with the same string can halt them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameBathroomTipController : MonoBehaviour {

	public GameObject targetTipObj;
	public GameObject[] targetBrushTipObjs;
	public GameObject[] BrushArrowTipSprite;
	/// <summary>
	/// Indexed in step with BrushArrowTipSprite, so it needs at least as many entries. Element 2 is
	/// also the finger's destination in BrushFingerTip.
	/// </summary>
	public Vector3[] initArrowPos;  //图标的初始位置保存数组
    public GameObject fingerObj;	

    public bool mIsNeedStopTipEffect { get; set; }
	public bool mIsHaveComplete { get; set; }  //防止错误触发提示错误


	void Start ()
	{

    }
    void ResetTransPosition(Transform pTrans)
    {
  
    }
	public IEnumerator StartTipEffect()
	{		
		if (mIsHaveComplete)
			yield break;
		
		mIsNeedStopTipEffect = false;
		int pFlashNum = 0;
		
		// The loop runs at most 15 ticks of 0.1 s, about 1.5 s, and the object stays shown
		// throughout.
		while (!mIsNeedStopTipEffect && pFlashNum < 15)
		{
			targetTipObj.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			
			pFlashNum++;
		}
		
		targetTipObj.SetActive(false);
	}

	public void StopTipEffect()
	{
		// Repeated stop calls do nothing until a start clears the flag again.
		if (!mIsNeedStopTipEffect)
		{
			mIsNeedStopTipEffect = true;
		    StopFingerTip();
		}
	}

	public void startBrushTip()
	{				
		StartCoroutine("StartBrushTipsEffect");
	}

	public IEnumerator StartBrushTipsEffect()
	{		
		if (mIsHaveComplete)
			yield break;
		
		//箭头恢复
		for(int i = 0;i<BrushArrowTipSprite.Length ; i++)
		{
			if(BrushArrowTipSprite[i] != null)
			{
				BrushArrowTipSprite[i].SetActive(true);  	
		        // Uses the same index i into initArrowPos.
		        BrushArrowTipSprite[i].transform.localPosition = initArrowPos[i];				
			}					
		}
				
		mIsNeedStopTipEffect = false;
		
		int pFlashNum = 0;       //控制闪烁次数

		fingerObj.SetActive(true);   //手指提示		
		// Three cycles of 0.25 s on and 0.25 s off take 1.5 s unless stopped.
		while (!mIsNeedStopTipEffect && pFlashNum < 3)
		{	
			//显示
			for(int i = 0;i < targetBrushTipObjs.Length ; i++)
			{
				if(targetBrushTipObjs[i] != null)
				{
					targetBrushTipObjs[i].SetActive(true);		
				}	
			}
			
			yield return new WaitForSeconds(0.25f);
			
			//隐藏
			for(int i = 0 ; i < targetBrushTipObjs.Length ; i++)
			{
				if(targetBrushTipObjs[i] != null)
				{
					targetBrushTipObjs[i].SetActive(false);		
				}
				
			}
			yield return new WaitForSeconds(0.25f);
			pFlashNum++;
		
		}       	
		
		// A natural end hides tips and arrows but leaves fingerObj as it is; only StopFingerTip or
		// the finger coroutines hide it.
		SetTipDisable();
    
    }
    
    void SetTipDisable()
    {      
		//明确为fasle
		for(int i = 0 ; i < targetBrushTipObjs.Length ; i++)
		{
			if(targetBrushTipObjs[i] != null)
			{
				targetBrushTipObjs[i].SetActive(false);		
			}			
		}
		for(int i = 0;i<BrushArrowTipSprite.Length ; i++)
		{
			if(BrushArrowTipSprite[i] != null)
			{
				BrushArrowTipSprite[i].SetActive(false);  				
			}					
		} 
    }
 
	public void StopBrushTipsEffect()
	{
		if (!mIsNeedStopTipEffect)
		{
			mIsNeedStopTipEffect = true;	
			// Halts the coroutine at once instead of waiting for the next flag check, then hides
			// whatever was mid-flash.
			StopCoroutine("StartBrushTipsEffect");				

			//明确为fasle
			SetTipDisable();

		    StopFingerTip();   //停止手指动画		    
		}
	}

	public void StartFingerTip(Vector3 pos)
	{
		StartCoroutine("FingerTip", pos);           
    }

	public void StartBrushFingerTip(Vector3 pos)
	{
		StartCoroutine("BrushFingerTip", pos); 
    }
    IEnumerator BrushFingerTip(Vector3 pos)
    {    	    	
    	// Two passes, each a 0.8 s move plus a 0.5 s wait, for 2.6 s in total.
    	int i = 2;
    	fingerObj.SetActive(true);    
    	while(i>0)
    	{   			
	    	// The start is set in world space, while the MoveTo target is local to the parent, 50
	    	// units left of the reference.
	    	fingerObj.transform.position = pos -  new Vector3(0.2f,0.05f,0.0f);    	
			iTween.MoveTo (fingerObj, iTween.Hash ("position", initArrowPos[2] + new Vector3 (-50.0f, 0.0f, 0.0f), "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.linear));
	    	yield return new WaitForSeconds(1.3f);
	    	i--;
	  	
	  	}		    		    	    	
		fingerObj.SetActive(false);	
    }

    IEnumerator FingerTip(Vector3 pos)
    {    	    	
    	int i = 2;
    	fingerObj.SetActive(true);    
    	while(i>0)
    	{   			
	    	fingerObj.transform.position = pos -  new Vector3(0.2f,0.05f,0.0f);    	
			iTween.MoveTo (fingerObj, iTween.Hash ("position", targetTipObj.transform.localPosition + new Vector3 (-50.0f, 0.0f, 0.0f), "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.linear));
	    	yield return new WaitForSeconds(1.3f);
	    	i--; 
		  
		 }	 		    	
		 fingerObj.SetActive(false);	
    }

	public void StopFingerTip()
	{
		fingerObj.SetActive(false);
		
		if(fingerObj.GetComponent<iTween>()!=null)
			Destroy(fingerObj.GetComponent<iTween>());    //销毁之前添加的iTween对象，会变成不可运行再变回正常
	
		// These names match the string-based StartCoroutine calls, so running finger loops are cut
		// off.
		StopCoroutine("BrushFingerTip");
		StopCoroutine("FingerTip");
	}
}
