/*
 * Drives ten enlarged-face animations, one Animator per face index 0 to 9, by setting that
 * Animator's "bigFaceShow" bool to true or false. FaceBtnEventHandle reaches these methods by
 * building the name "showBigFace{n}" or "hideBigFace{n}" and passing it to SendMessage. Because of
 * that, renaming a method or the bool parameter is not caught by the compiler and only shows up at
 * run time. The Animator controllers decide the actual transitions; this class only flips the
 * flag.
 */
using UnityEngine;

public class FaceBtnAnimation : MonoBehaviour {

	/// <summary>
	/// One Animator per face index. Each must be assigned in the Inspector, or its show/hide call
	/// throws when invoked.
	/// </summary>
	public Animator ani_showBigFace0;
    public Animator ani_showBigFace1;
    public Animator ani_showBigFace2;
    public Animator ani_showBigFace3;
    public Animator ani_showBigFace4;
    public Animator ani_showBigFace5;
    public Animator ani_showBigFace6;
    public Animator ani_showBigFace7;
    public Animator ani_showBigFace8;
    public Animator ani_showBigFace9;

	/// <summary>
	/// Every show/hide pair follows the same pattern: show sets the bool to true, hide sets it back
	/// to false.
	/// </summary>
	public void showBigFace4() {
		ani_showBigFace4.SetBool ("bigFaceShow", true);
	}
	public void hideBigFace4() {
		ani_showBigFace4.SetBool ("bigFaceShow", false);
	}

    public void showBigFace5()
    {
        ani_showBigFace5.SetBool("bigFaceShow", true);
    }
    public void hideBigFace5()
    {
        ani_showBigFace5.SetBool("bigFaceShow", false);
    }

    public void showBigFace6()
    {
        ani_showBigFace6.SetBool("bigFaceShow", true);
    }
    public void hideBigFace6()
    {
        ani_showBigFace6.SetBool("bigFaceShow", false);
    }

    public void showBigFace7()
    {
        ani_showBigFace7.SetBool("bigFaceShow", true);
    }
    public void hideBigFace7()
    {
        ani_showBigFace7.SetBool("bigFaceShow", false);
    }

    public void showBigFace8()
    {
        ani_showBigFace8.SetBool("bigFaceShow", true);
    }
    public void hideBigFace8()
    {
        ani_showBigFace8.SetBool("bigFaceShow", false);
    }

    public void showBigFace9()
    {
        ani_showBigFace9.SetBool("bigFaceShow", true);
    }
    public void hideBigFace9()
    {
        ani_showBigFace9.SetBool("bigFaceShow", false);
    }

    public void showBigFace3()
    {
        ani_showBigFace3.SetBool("bigFaceShow", true);
    }
    public void hideBigFace3()
    {
        ani_showBigFace3.SetBool("bigFaceShow", false);
    }

    public void showBigFace0()
    {
        ani_showBigFace0.SetBool("bigFaceShow", true);
    }
    public void hideBigFace0()
    {
        ani_showBigFace0.SetBool("bigFaceShow", false);
    }

    public void showBigFace1()
    {
        ani_showBigFace1.SetBool("bigFaceShow", true);
    }
    public void hideBigFace1()
    {
        ani_showBigFace1.SetBool("bigFaceShow", false);
    }

    public void showBigFace2()
    {
        ani_showBigFace2.SetBool("bigFaceShow", true);
    }
    public void hideBigFace2()
    {
        ani_showBigFace2.SetBool("bigFaceShow", false);
    }

	/// <summary>
	/// Empty Unity callbacks; all work happens through the show/hide methods.
	/// </summary>
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
