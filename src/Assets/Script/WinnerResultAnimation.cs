/*
 * Drives the winner display. startDispaly sets the Animator's isStart bool, and setAlpaha gives
 * the light and the seven side images fixed alphas while keeping each image's own RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinnerResultAnimation : MonoBehaviour
{
	public Animator ani_WinnerResult;
	public Image light;
	//左边
	public Image image_left_one;
	public Image image_left_two;
	public Image image_left_three;
	public Image image_left_four;
	//右边背景
	public Image image_right_one;
	public Image image_right_two;
	public Image image_right_three;
	

	public void startDispaly()
	{
		ani_WinnerResult.SetBool("isStart", true);

	}


	public void setAlpaha()
	{
		// Only alpha changes: light 0.3; left images 1, 0.4, 0.6, 0.8; right images 0.6, 1, 0.8.
		light.color = new Color(light.color.r,light.color.g,light.color.b, 0.3f);
		image_left_one.color = new Color(image_left_one.color.r,image_left_one.color.g,image_left_one.color.b, 1);
		image_left_two.color = new Color(image_left_two.color.r,image_left_two.color.g,image_left_two.color.b, 0.4f);
		image_left_three.color = new Color(image_left_three.color.r,image_left_three.color.g,image_left_three.color.b, 0.6f);
		image_left_four.color = new Color(image_left_four.color.r,image_left_four.color.g,image_left_four.color.b, 0.8f);
		image_right_one.color = new Color(image_right_one.color.r,image_right_one.color.g,image_right_one.color.b, 0.6f);
		image_right_two.color = new Color(image_right_two.color.r,image_right_two.color.g,image_right_two.color.b, 1);
		image_right_three.color = new Color(image_right_three.color.r,image_right_three.color.g,image_right_three.color.b, 0.8f);
	}
	// Use this for initialization
	void Start ()
	{
		
	}
}
