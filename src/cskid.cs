/*
 * Draws skid marks and spins visible wheels. Each frame cskid reads its wheel's ground contact.
 * While sideways slip reaches skidAt, it starts the shared skid sound and adds a quad joining the
 * previous contact edge to the current one. destroytimeskid removes each quad's object and mesh
 * after a delay. WheelAlignment turns a wheel model to match its collider's rotation and steering,
 * and rolls it by the collider's speed.
 */
using UnityEngine;

public class cskid : MonoBehaviour
{
	public float skidAt = 1.5f;
	public float markWidth = 0.2f;
    public float currentFrictionValue;
	/// <summary>
	/// 0 means the next mark starts a new strip; 1 means lastPos holds the edge the next quad
	/// joins.
	/// </summary>
	int skidding; 
	public Material skidMaterial;
	Vector3[] lastPos = new Vector3[2];
	int[] triangles = new int[6]{0,1,2,2,3,0};
    WheelHit hit;
    GameObject soundObject;
    BGSound sn;
	
	void Start()
	{
        soundObject = GameObject.Find("ForSound");

        if (soundObject)
        {
            sn = soundObject.GetComponent<BGSound>();
        }
	}
	 
	void Update()
	{
		transform.GetComponent<WheelCollider>().GetGroundHit(out hit);
        currentFrictionValue = Mathf.Abs(hit.sidewaysSlip);
		if(skidAt <= currentFrictionValue)
		{
            if (sn) sn.SkidmarkPlay();
			SkidMesh();
		}
		else
		{
            if (sn) sn.SkidmarkStop();
			// Resetting here breaks the strip, so a later skid does not bridge the gap with one
			// long quad.
			skidding = 0;
		}
	}
	
	void SkidMesh()
	{
		WheelHit hit; 
		transform.GetComponent<WheelCollider>().GetGroundHit(out hit);
		
		GameObject go = new GameObject("Mark");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		
		Mesh msh = new Mesh();
		var vertices 		= new Vector3[4];
		// The first quad has zero area, since vertices 0 and 3 match and so do 1 and 2. It only
		// records the starting edge.
		if(skidding == 0)
		{
			// Points sit markWidth to each side of the contact along the wheel's sideways axis,
			// and 0.01 up so they rest just above the ground. With 0.2 the mark is 0.4 wide.
			vertices[0] 	= hit.point + Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z) * new Vector3(markWidth,0.01f,0);
			vertices[1] 	= hit.point + Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z) * new Vector3(-markWidth,0.01f,0);
			vertices[2] 	= hit.point + Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z) * new Vector3(-markWidth,0.01f,0);
			vertices[3] 	= hit.point + Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z) * new Vector3(markWidth,0.01f,0);		
			
			lastPos[0] = vertices[2];
			lastPos[1] = vertices[3];
			skidding = 1;
		}
		else
		{
			// The last edge is reused in swapped order so the +markWidth points stay at indices 0
			// and 3, which keeps consecutive quads joined.
			vertices[1] 	= lastPos[0];
			vertices[0] 	= lastPos[1];
			vertices[2] 	= hit.point + Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z) * new Vector3(-markWidth,0.01f,0);
			vertices[3] 	= hit.point + Quaternion.Euler(transform.eulerAngles.x,transform.eulerAngles.y,transform.eulerAngles.z) * new Vector3(markWidth,0.01f,0);
			
			lastPos[0] = vertices[2];
			lastPos[1] = vertices[3];
		}
		msh.vertices = vertices;
		msh.triangles = triangles;
		msh.RecalculateNormals();

		
		Vector2[] uvs = new Vector2[4];
		uvs[0] = new Vector2(1,0);
		uvs[1] = new Vector2(0,0);
		uvs[2] = new Vector2(0,1);
		uvs[3] = new Vector2(1,1);
		
		msh.uv = uvs;
		
		mf.mesh = msh;
		go.GetComponent<Renderer>().material = skidMaterial;
		
		// destryAfter is left at 0, so each mark and its mesh are removed about 3 seconds after it appears.
		go.AddComponent<destroytimeskid>();
		
	}
}
public class destroytimeskid: MonoBehaviour
{
	public float destryAfter;
	float timer;
	void Start()
	{
		
	}
	void Update()
	{
		timer+=Time.deltaTime;
		if(destryAfter<=timer)
		{
			Destroy(gameObject,3);
			// The mesh made for the mark is not freed with its object, so it goes too.
			Destroy(GetComponent<MeshFilter>().mesh,3);
		}
	}
	
	
}
public class WheelAlignment : MonoBehaviour {
	
	public WheelCollider correspondingCollider; 
	public float rotationValue =0;
	public float tresHold = 0.55f;
	
	// Update is called once per frame
	void Update () {
	if(correspondingCollider!=null)
	{
        transform.rotation = correspondingCollider.transform.rotation * Quaternion.Euler(rotationValue, correspondingCollider.steerAngle, 0);
		// One rpm is 6 degrees per second (360/60). At 100 rpm and a 0.02 s frame, this adds 12
		// degrees.
		rotationValue += correspondingCollider.rpm * 6 * Time.deltaTime;
		}
		
	}
}
