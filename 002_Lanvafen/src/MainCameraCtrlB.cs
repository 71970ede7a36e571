/*
 * Orbits the camera around a look-at point copied from ob at start. Dragging with the chosen mouse
 * button swings it around world up and tilts it within an angle range, the scroll wheel moves it
 * nearer or farther, and the r key toggles a steady spin. LateUpdate applies this input each frame
 * unless SetForbit(true) was called, and always turns the camera to face the look-at point, which
 * SetLookat can move. MoveTo glides the camera toward a position one step per call and reports
 * whether it is still moving.
 */
using UnityEngine;
public class MainCameraCtrlB : MonoBehaviour
{

	public GameObject ob;//旋绕的中心

	public float upAngle;//往上的角度限制
	public float downAngle = 180;//往下的角度限制

	void Start()
	{
		// The look-at point is a separate object, so SetLookat can move it without moving ob.
		ob_LookAt=new GameObject();
		ob_LookAt.transform.position=ob.transform.position;
		ob_LookAt.name="ob_LookAt";
		dis=Vector3.Distance(transform.position,ob_LookAt.transform.position);
		transform.LookAt(ob_LookAt.transform.position);
	}

	void LateUpdate()
	{
		if (!Forbit) {
			// BetweenV is the offset from the look-at point before this frame's rotation; Zoom
			// reads it to keep the viewing direction.
			BetweenV = transform.position - ob_LookAt.transform.position;
			RoteAround ();
		}
		transform.LookAt (ob_LookAt.transform.position);
	}
	public float Rspeed=10;
	//后面加的变量
	public int MouseBotton;//旋转的鼠标按键
	private int State;//0为自动旋转，1为受控

	private GameObject ob_LookAt;//观察点
	private Vector3 pw;
	private Texture tex;//贴图

	private float sw;//伸缩程度
	private float dis;//伸缩距离

	private float rAngleX;//环绕的X旋转角度
	private float curAng;//当前摄像机与被观察点的Z连线与世界竖直方向的夹角

	private bool autoRound;//是否自动环绕

	private Vector3 BetweenV;

	void RoteAround()
	{
		//变量
		sw= Input.GetAxis("Mouse ScrollWheel");//缩放值

		if (Input.GetKeyDown ("r")) {
			if (autoRound == true) {
				autoRound = false;
			} else {
				autoRound = true;
			}
		}

		if (autoRound) {
			// While the spin is on, the camera turns 4 degrees per frame about the vertical axis,
			// so its speed depends on the frame rate.
			AutoRound (-4);//自动环绕
		}

		if (Input.GetMouseButton(MouseBotton))//左键 后者MouseBotton变量
		{
			State = 1;//改变控制模式
			rAngleX = Rspeed * Input.GetAxis("Mouse X");//缓存
			transform.RotateAround(ob_LookAt.transform.position, Vector3.up, rAngleX);//左右环绕
			// The cross product of the offset and world up is horizontal and perpendicular to the
			// offset, so rotating about it tilts the camera up or down.
			pw = Vector3.Cross(transform.position - ob_LookAt.transform.position, Vector3.up);
			pw = pw.normalized;
			float AngXL = -1 * Rspeed * Input.GetAxis("Mouse Y");
			// curAng is the angle between the offset and world up, and the tilt applies only if
			// the new angle stays within [upAngle, downAngle]. Example: upAngle 10, curAng 20 and
			// AngXL 15 give 5, which is out of range, so curAng is set to 10 and no tilt is
			// applied.
			if (curAng - AngXL >= upAngle && curAng - AngXL <= downAngle)//如果摄像机处在合理范围内
			{
				transform.RotateAround(ob_LookAt.transform.position, pw, AngXL);
				curAng = Vector3.Angle(transform.position - ob_LookAt.transform.position, Vector3.up);
			}
			else//摄像机此次会超出合理范围
			{
				if (curAng - AngXL < upAngle)
				{
					curAng = upAngle;
				}
				else
				{
					curAng = downAngle;
				}
			}

		}
		else if(sw!=0)
		{
			Zoom ();
		}
	}

	///伸缩suo
	public float mmax=100;
	public float mmin=0.2f;
	public float mspeed=1;
	/// <summary>
	/// Only runs while the orbit button is not held. The distance shrinks by scroll times mspeed
	/// and is clamped to [mmin, mmax]: distance 10, scroll 0.1 and mspeed 1 give 9.9.
	/// </summary>
	void Zoom()
	{
		dis=BetweenV.magnitude;
		dis-= sw*mspeed;
		if (dis < mmin)
		{
			dis = mmin;
		}
		else if (dis > mmax)
		{
			dis = mmax;
		}
		pw = BetweenV;
		pw = pw.normalized;
		transform.position = dis * pw + ob_LookAt.transform.position;
	}

	/// <summary>
	/// Eases rAngleX toward zero by 2.5% per call and spins by that amount, until it falls to 0.05
	/// or State is 5.
	/// </summary>
	void Inertia(){
		if (Mathf.Abs(rAngleX) > 0.05f&&State!=5)//马上要开始复位了 无需惯性
		{
			State = 2;
			rAngleX = Mathf.Lerp(rAngleX, 0, 0.025f);
			AutoRound(rAngleX);
		}
	}

	void AutoRound(float s){
		State = 4;
		transform.RotateAround(ob_LookAt.transform.position , Vector3.up, s);
	}
	#region Ypositiontest
	public float pspeed = 1;
	#endregion
	Vector3 dir,dir1;
	bool flying;
	/// <summary>
	/// While at least 0.1 away, moves 1.5 units per second toward org and returns true. When the
	/// direction flips against the previous step, the camera has passed org, so it snaps there and
	/// returns false, as it also does when already within 0.1.
	/// </summary>
	public bool MoveTo(Vector3 org)
	{
		if (Vector3.Distance (transform.position, org) >= 0.1f) {
			dir = org - transform.position;
			dir = dir.normalized;
			if(dir==-dir1){
				transform.position=org;
				dir1 = Vector3.zero;
				flying=false;
                return false;
			}
			transform.Translate(dir*Time.deltaTime*1.5f ,Space.World);
			dir1=dir;
			transform.LookAt(ob_LookAt.transform.position);
			flying=true;
			return true;
        }

        transform.position = org;
		dir1 = Vector3.zero;
		flying=false;
		return false;
	}

	public void SetLookat(Vector3 pos)
	{
		ob_LookAt.transform.position = pos;
	}
	public void SetCamPosition(Vector3 pos)
	{
		transform.position = pos;
	}
	bool Forbit;
	public void SetForbit(bool _forbit)
	{
		Forbit=_forbit;
	}

}
