/*
 * Draws a six-axis radar chart. Start draws three lines through the centre, giving six half-axes.
 * The draw methods store the scores, reset the flexible length to zero, clear an "over" flag and
 * fire Animator triggers. While a flag is false, Update rebuilds that area's hexagon mesh every
 * frame from remapped scores scaled by its flexible length. onAnimationOver sets the flags to stop
 * redrawing, moves the text labels to the hexagon vertices and reports their world positions to
 * the parent with SendMessage, optionally followed by a screenshot. The static factories
 * instantiate the prefab and set static state that all instances share.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 雷达图对象.
/// 
/// 使用说明：
/// 调用下方静态方法createRadarChartInsidePanel，传入参数: 1.一个Panel 
/// </summary>
public class RadarController:MonoBehaviour 
{
	
	// 对外参数：雷达轴长度
	public float radarAxisLength = 100f;						// radar's axis length
	/// <summary>
	/// Score scale: the mesh multiplies remapped scores by radarAxisLength / scoreBase.
	/// </summary>
	public float scoreBase = 500f;  							// score base

	// 雷达图区域被绘制完成（每个图分两次绘制）,间隔出现
	private bool isFirstRadarOver = true;						// is Over flag of first radar area	
	private bool isSecondRadarOver = true;						// is Over flag of second radar area
	
	// Z轴位置，用于区域层次
	public const float radarPolygonZIndex = 10f;

	// the score
	private const float scoreOff = 15f;
	/// <summary>
	/// Doubles as the value for negative scores and as a divisor in the top band of
	/// scoreByStrategy.
	/// </summary>
	private const float minimalScore = 100;
	
	
	/// <summary>
	/// axis's three line
	/// </summary>
	private LineRenderer radarAxisRenderer;
	public LineRenderer radarAxisRenderer_1;
	public LineRenderer radarAxisRenderer_2;
	public LineRenderer radarAxisRenderer_3;
	
	// 原始文字数组，用于处理文字显示的坐标变换
	public Text[] textArray;
	/// <summary>
	/// Holds the last mesh vertices; index 0 is the centre, so label i uses entry i + 1.
	/// </summary>
	private Vector3[] textPositionArray;
	private Vector3[] textPositionArrayToMain;
	
	// Animator
	private Animator radarAnimator;
	
	// scores
	private float[] scores1;
	private float[] scores2;
	
	// flexible length
	private GameObject radarAreaFirst;
	private GameObject radarAreaSecond;
	
	// CSG Block Material
	public Material BlockMaterial;
	public PhysicMaterial BlockPhysicMaterial;

	// flexible length of radar
	public float radarFlexibleLength1;
	public float radarFlexibleLength2;

	/// <summary>
	/// Static, so the most recent factory call decides where every instance sends its label
	/// positions.
	/// </summary>
	public static Transform parentTransform;

	public enum RADAR_NUMBER
	{
		FIRST,
		SECOND
	}
	
	/// <summary>
	/// 设置文字数组显示
	/// </summary>
	/// <param name="isActivity">If set to <c>true</c> is activity.</param>
	private void setTextArrayActivity(bool isActivity)
	{
		for (int i = 0; i < textArray.Length; i ++) 
		{
			textArray[i].gameObject.SetActive(isActivity);	
		}
	}

	/// <summary>
	/// Loaded once, when the class is first initialised.
	/// </summary>
	private static GameObject tmpl_RadarPanel = Resources.Load("Prefabs/tmpl_RadarPanelWithText") as GameObject;

	// flag for analysis
	private static bool mNeedScreenCap = false;
	
	/// <summary>
	/// Zero offsets stretch the panel to fill its parent's anchors, and screen capture is turned
	/// off.
	/// </summary>
	public static RadarController createRadarChartInsidePanel(GameObject parent,Transform TopParent)
	{
		mNeedScreenCap = false;
		
		GameObject radarObject = UnityEngine.Object.Instantiate(tmpl_RadarPanel) as GameObject;
		radarObject.transform.SetParent(parent.transform);
		
		parentTransform = TopParent;
		
		RectTransform rect = radarObject.GetComponent<RectTransform>();
		rect.offsetMin = new Vector3 (0, 0, 0);
		rect.offsetMax = new Vector3 (0, 0, 0);
		rect.localScale = new Vector3 (1, 1, 1);
		
		return radarObject.GetComponent<RadarController>();
	}

	public static RadarController createRadarChartInsidePanel(GameObject parent,bool needScreenCap,Transform TopParent)
	{
		mNeedScreenCap = needScreenCap;
		
		GameObject radarObject = UnityEngine.Object.Instantiate(tmpl_RadarPanel) as GameObject;
		radarObject.transform.SetParent(parent.transform);
		
		parentTransform = TopParent;
		
		RectTransform rect = radarObject.GetComponent<RectTransform>();
		rect.offsetMin = new Vector3 (0, 0, 0);
		rect.offsetMax = new Vector3 (0, 0, 0);
		rect.localScale = new Vector3 (1, 1, 1);
		
		return radarObject.GetComponent<RadarController>();
	}
	
	void Awake()
	{
		radarAnimator = this.transform.GetComponent<Animator>();
	}
	
	void Start () 
	{
		Camera mainCamera = GameObject.Find("Main Camera").camera;
		if(mainCamera == null) {
      
			Debug.LogError("the main camera access wrong");
			return;
		}
    
		float mainCameraOrthoSize = mainCamera.orthographicSize;
    
		float rateValue = 1.0f;
    
		radarAxisLength = radarAxisLength * rateValue;
    
		// Each axis line is 2 units wide at both ends.
		radarAxisRenderer_1.SetWidth(2, 2);
		radarAxisRenderer_2.SetWidth(2, 2);
		radarAxisRenderer_3.SetWidth(2, 2);
    
		drawRadarAxis(radarAxisLength);
	}
	
	/// <summary>
	/// 绘制一个雷达图（配合SELF-SHARE按钮部分需求）
	/// </summary>
	/// <param name="scores">Scores.</param>
	public void drawRaderChart(float []scores)
	{
		// Returns early when every score equals the previous set element by element, so the chart
		// is not re-animated. The loop compares scores1.Length entries of the new array.
		if(scores1 != null)
		{
			int i = 0;
			for(;i < scores1.Length;i ++)
			{
				if(scores[i] != scores1[i])
				{
					break;
				}
			}
			
			if(scores1.Length == i)
			{
				return;
			}
		}
		
		this.transform.localPosition = new Vector3(0,0,0);
		radarAreaFirst = this.transform.Find("RadarAreaFirst").gameObject;
		scores1 = scores;
		
		// Dropping the second area makes Update draw only the first.
		radarAreaSecond = null;
		scores2 = null;
		
		radarFlexibleLength1 = 0;
		
		isFirstRadarOver = false;

		radarAnimator.SetTrigger("triShowFirstRadar");
	}
	
	/// <summary>
	/// 绘制两个雷达图 （配合结算分享部分需求）
	/// </summary>
	/// <param name="scores1">Scores1.</param>
	/// <param name="scores2">Scores2.</param>
	public void drawDoubleRaderCharts(float []scores1,float []scores2)
	{
		// The assignment inside each condition stores the scores and looks up the child only when
		// they are non-null.
		radarAreaFirst = (this.scores1 = scores1) != null ? this.transform.Find("RadarAreaFirst").gameObject : null;
		radarAreaSecond = (this.scores2 = scores2) != null ? this.transform.Find("RadarAreaSecond").gameObject : null;

		// Only a warning; the first area is still animated.
		if (null == radarAreaSecond) 
		{
			Debug.LogWarning("Please use drawRaderChart for one radar area chart");
		}
				
		radarFlexibleLength1 = 0;
		radarFlexibleLength2 = 0;
		
		isFirstRadarOver = false;
		isSecondRadarOver = false;
		
		radarAnimator.SetTrigger("triShowFirstRadar");
		radarAnimator.SetTrigger("triShowSecondRadar");
	}
	
	public void drawSecondRaderChart(float []scores)
	{
		radarAreaSecond = this.transform.Find("RadarAreaSecond").gameObject;
		scores2 = scores;
		
		radarFlexibleLength2 = 0;
		
		isSecondRadarOver = false;
		
		radarAnimator.SetTrigger("triShowSecondRadar");
	}
	
	// redraw when flexible length changed
	void Update () 
	{
		// Each area is redrawn only until onAnimationOver marks it finished.
		if(isFirstRadarOver == false)
		{
			drawRadarPolyRegion(radarAreaFirst ,radarFlexibleLength1 ,scores1);
		}
		
		if(isSecondRadarOver == false)
		{
			drawRadarPolyRegion(radarAreaSecond ,radarFlexibleLength2 ,scores2);
		}
	}

	/// <summary>
	/// 代码计算的策略得到的数值
	/// </summary>
	private float[] scoreByStrategy(float[]scores)
	{
		// 返回数组
		float []tmpScores = reOrderScores(scores);

		// 计算数值
		for(int i = 0;i < tmpScores.Length;i ++)
		{
			// Piecewise remap, shown with scoreBase 500 and scoreOff 15. A negative score becomes
			// 100. Below 200 it becomes s + 50 + (194 - s) / 4, so 100 gives 173.5. Below 400 it
			// becomes s + 48.5, so 300 gives 348.5. Below 500 it becomes s + (485 - s) / 100 *
			// 48.5, so 450 gives about 467. Anything from 500 up becomes 485.
			float tmpScore = tmpScores[i];

			// 负值取最小值
			if(tmpScore < 0)
			{
				tmpScores[i] = minimalScore;
			}

			// 0 -- 2/5
			else if(tmpScore < (2 * scoreBase) / 5)
			{
				tmpScores[i] = tmpScore + 50 + ((2 * (scoreBase - scoreOff)) / 5 - tmpScore) / 4;  
			}
			
			// 2/5  -- 4/5
			else if(tmpScore < (4 * scoreBase) / 5)
			{
				tmpScores[i] = ((tmpScore + (scoreBase - scoreOff) / radarPolygonZIndex )); 
			}
			
			// 4/5 -- 5/5
			else if(tmpScore < scoreBase)
			{
				tmpScores[i] =  tmpScore + ((scoreBase - scoreOff - tmpScore) / minimalScore) * 
					(scoreBase - scoreOff) / radarPolygonZIndex;
			}
			
			// 限制最大值
			else
			{
				tmpScores[i] = scoreBase - scoreOff;
			}
		}

		return tmpScores;
	}

	/// <summary>
	/// 重新定向数组 为了解决方向问题
	/// </summary>
	/// <returns>The order scores.</returns>
	/// <param name="scores">Scores.</param>
	private float[] reOrderScores (float[] scores)
	{
		// Needs at least six scores. The inputs land on these vertices: 0 top, 2 upper right, 5
		// lower right, 1 bottom, 3 lower left, 4 upper left.
		float []tmpScores = new float[scores.Length];
		
		tmpScores [0] = scores [0];
		tmpScores [1] = scores [2];
		tmpScores [2] = scores [5];
		tmpScores [3] = scores [1];
		tmpScores [4] = scores [3];
		tmpScores [5] = scores [4];

		return tmpScores;
	}
	
	/// <summary>
	/// 绘制雷达表面
	/// </summary>
	private void drawRadarPolyRegion(GameObject radarArea, float baseLength, float[]scores)
	{
		if (null == radarArea || scores == null) 
		{
			return;
		}

		// 代码计算的策略得到的数值
		float []tmpScores = scoreByStrategy(scores);

		// 调节雷达的大小 - 适应屏幕
		baseLength *= radarAxisLength / scoreBase;

		// Cosine and sine of 30°, so the side vertices sit on axes 60° apart.
		float baseWidth = baseLength * Mathf.Cos(Mathf.PI / 6f);
		float baseHeight = baseLength * Mathf.Sin(Mathf.PI / 6f);

		// Create our quad and populate it's vertices.
		// 创建我们的六边形和填充顶点集。
		Vector3[] meshVertices = 
		{
			new Vector3(0 ,0 ,0) + Vector3.back * radarPolygonZIndex,
			new Vector3(0 , tmpScores[0] * baseLength ,0) + Vector3.back * radarPolygonZIndex,
			new Vector3(baseWidth, baseHeight ,0) * tmpScores[1] + Vector3.back * radarPolygonZIndex, 
			new Vector3(baseWidth, -baseHeight ,0) * tmpScores[2] + Vector3.back * radarPolygonZIndex,
			new Vector3(0, -tmpScores[3] * baseLength ,0) + Vector3.back * radarPolygonZIndex,
			new Vector3(-baseWidth, -baseHeight, 0) * tmpScores[4] + Vector3.back * radarPolygonZIndex,
			new Vector3(-baseWidth, baseHeight ,0) * tmpScores[5] + Vector3.back * radarPolygonZIndex,
		};  
		
		// 文字位置改变
		textPositionArray = meshVertices;
		
		// A new mesh is built on every call, and the old one is destroyed just before assignment,
		// so meshes do not pile up while animating.
		Mesh mesh = new Mesh();  
		mesh.Clear();
		
		// Check to see if the required components are attached already.
		if (!radarArea.GetComponent<MeshFilter>()) 
		{
			radarArea.AddComponent<MeshFilter>();
		}
		
		if (!radarArea.GetComponent<MeshRenderer>()) 
		{
			radarArea.AddComponent<MeshRenderer>();
		}
		
		// Now we get our mesh'd object
		mesh.vertices = meshVertices;
		
		// Populate our UV's.
		// 填充我们的UV的。
		Vector2[] meshUVs = new Vector2[mesh.vertices.Length];
		
		// Just pass our vertices to our UV's and it will form a flat quad
		for (int i = 0; i < meshUVs.Length; i++)
		{
			// UVs copy the raw x and y positions without normalising them.
			meshUVs[i] = new Vector2(mesh.vertices[i].x, mesh.vertices[i].y);
		}  
		
		// The triangles set next form a fan of six around the centre vertex.
		mesh.uv =meshUVs;
		
		// 用顶点索引值绘制三角形，逆时针计算朝向
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0 ,4 ,5, 0 ,5, 6 , 0 ,6, 1 };  
		
		// Recalculate normals
		mesh.RecalculateNormals();
		
		// 将mesh赋值给当前的mesh组件
		Destroy(radarArea.GetComponent<MeshFilter>().mesh);
		radarArea.GetComponent<MeshFilter>().mesh = mesh;
		
		// 绑定材质
		if( BlockMaterial)
		{
			// Assigned only when a material was set in the inspector.
			radarArea.renderer.material = BlockMaterial;
		}
		
		// 绑定碰撞
		if (!radarArea.GetComponent<MeshCollider>()) 
		{
			// The collider is added once and then reused on later frames.
			radarArea.AddComponent<MeshCollider>(); 
		}
		if( BlockPhysicMaterial)
		{
			radarArea.GetComponent<MeshCollider>().material = BlockPhysicMaterial;
		}
	}
	
	/// <summary>
	/// 绘制六个轴
	/// </summary>
	/// <param name="length">Length.</param>
	private void drawRadarAxis (float length)
	{
		// Each line passes through the centre, along 150°/−30°, 30°/210° and the vertical, and
		// spans 2 × length at z −10.
		float baseWidth = length * Mathf.Cos(Mathf.PI / 6f);
		float baseHeight = length * Mathf.Sin(Mathf.PI / 6f);
		
		Vector3 basePosition = transform.position;
		
		// 使得雷达显示在轴上方
		basePosition.z = 79;
		// The chart object itself is moved to z 79.
		transform.position = basePosition;
		
		radarAxisRenderer_1.SetPosition(0, new Vector3(-baseWidth, baseHeight, -10));
		radarAxisRenderer_1.SetPosition(1, new Vector3(baseWidth, -baseHeight, -10));
		
		
		radarAxisRenderer_2.SetPosition(0, new Vector3(baseWidth, baseHeight , -10));
		radarAxisRenderer_2.SetPosition(1, new Vector3(-baseWidth, -baseHeight , -10));
		
		radarAxisRenderer_3.SetPosition(0, new Vector3(0, -length, -10));
		radarAxisRenderer_3.SetPosition(1, new Vector3(0, length, -10));
	}

	/// <summary>
	/// 一阶段动画完成回调
	/// </summary>
	public void onAnimationOver(RADAR_NUMBER number)
	{
		// The first area's end places the labels, which needs textPositionArray from at least one
		// earlier redraw. The loop assumes at most six labels.
		if (RADAR_NUMBER.FIRST == number) 
		{
			isFirstRadarOver = true;

			// 主面板点坐标初始化
			textPositionArrayToMain = new Vector3[6];

			// 文字的Position引用传递
			if(parentTransform != null)
			{
				// 头文字点的坐标
				for(int i = 0; i < textArray.Length ;i ++)
				{
					// 需要传值的类
					RadarParagme radarValueChange = new RadarParagme();
					
					// 备份文字的坐标系
					textArray[i].gameObject.transform.localPosition = textPositionArray[i + 1];
					
					// index tells the parent which label the position belongs to; the position is
					// in world space.
					radarValueChange.index = i;
					radarValueChange.coordinate = textArray[i].gameObject.transform.position;
				
					// 点坐标系存储
					parentTransform.gameObject.SendMessage("setladarAnimationPosition",radarValueChange);
				}
			
				// 调用节目函数
				parentTransform.gameObject.SendMessage("setRadarButtonActive");
			}
		} 
		else 
		{
			// The second area's end also stops the first from redrawing.
			isSecondRadarOver = true;

			isFirstRadarOver = true;
		}

		// 截屏
		if (mNeedScreenCap) 
		{
			// Taken when either animation ends, as long as the factory asked for capture.
			Application.CaptureScreenshot("home_screencap.png");
		}       
	}
	
}
