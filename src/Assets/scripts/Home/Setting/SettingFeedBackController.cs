/*
 * Runs the feedback page. It keeps the text from the input's end-edit event and submits it through
 * ServiceProvider.FeedBack. An errorCode of 0 shows a toast and leaves the page after one second;
 * any other code shows a failure toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SettingFeedBackController : BaseLevelBehaviour
{
    string FeedBackContent;
    
	// 返回按钮点击
	public void onBackClicked()
	{
		AudioClickSound();
		onBackKeyDown();
	}
    // get edit content
    public void onFeedBackEditEnd(string content)
    {
        FeedBackContent = content;
    }

    // commit to the surver
	public void onFeedBackConmmit()
	{
		AudioClickSound();
		// Null or empty feedback is never sent.
		if (string.IsNullOrEmpty(FeedBackContent))
		{
			Toast.Show("请输入反馈内容");
			return;
		}
		
		StartCoroutine(ServiceProvider.FeedBack(FeedBackContent, (result) => {
			// Throws if errorCode is missing or not numeric.
			int errorCode = int.Parse(result["errorCode"].ToString());
			if(errorCode == 0)
			{
				Toast.Show("反馈成功");
				
				StartCoroutine(ExitAfterOneSecond());
			}
			else
			{
				Toast.Show("反馈失败");
			}
		}));
	}
	
	IEnumerator ExitAfterOneSecond()
	{
		// The one-second wait leaves the success toast visible before the page closes.
		yield return new WaitForSeconds(1.0f);
		
		AudioPageChange();
		
		Finish();
	}
}
