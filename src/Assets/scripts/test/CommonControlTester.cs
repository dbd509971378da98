/*
 * Test page with three GUI buttons that run a friend-challenge flow between two fixed ids: send a
 * ladder challenge, refuse one, or accept one.
 */
using UnityEngine;
using UnityEngine.UI;
using com.fentevan;


public class CommonControlTester : BaseLevelBehaviour {
	public static long 	_challengerId=112;
	public static long	_friendId=1315;

	int screen_width;
	
	int screen_height;
	
	// Use this for initialization
	
	void Awake()
	{
		base.Awake();
		screen_width = Screen.width;
		screen_height = Screen.height;

	}
	void OnGUI()
	{
		if(GUI.Button(new Rect(screen_width * 0.1f, 0, screen_width * 0.8f, screen_height * 0.08f), _challengerId + " challenge " + _friendId+"(ladder)"))
		{
			StartCoroutine(ServiceProvider.LadderChallengeFriend("NearEast",_friendId,
				result=>{
				
					Debug.Log(result);
					// The challenge screen opens only when the result's errorCode parses to 0; any
					// other code leaves only the logged result.
					if(int.Parse(result["errorCode"].ToString())==0){
						MatchSceneFromChallengeController.Controller.create(this).challenge("NearEast",_friendId);
					}
				}
				));

		}

		if(GUI.Button(new Rect(screen_width * 0.1f, screen_height*0.1f, screen_width * 0.8f, screen_height * 0.08f), _challengerId + " refuse " + _friendId))
		{	
				// Refusing creates the controller without a page, unlike the challenge and accept
				// buttons, which pass this page.
				MatchSceneFromChallengeController.Controller.create().refuse(_friendId);	
		}

		if(GUI.Button(new Rect(screen_width * 0.1f, screen_height*0.2f, screen_width * 0.8f, screen_height * 0.08f), _challengerId + " accept challenge"))
		{	
			MatchSceneFromChallengeController.Controller.create(this).accept(_challengerId);
		}
	}
	
	void Start(){
		// Makes this page's transform the shared page container if none has been set.
		initContainer(transform);
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
