/*
 * Orbit camera behind the player: each LateUpdate pitches by mouse Y, sets a point back and up
 * from the player, and pulls it in to the first sphere-cast hit.
 */
using UnityEngine;

public class PlayerChaseCam : MonoBehaviour {
	
	public PlayerMover player;
	
	public float ideaDistance = 10;
	public float yAngle = 20;
	
	public float ySensitivity = 10;
	
	public float radius = 0.5f;
	
	public Vector3 castOffset = Vector3.zero;
	public Vector3 lookOffset = Vector3.zero;
	
	void LateUpdate() {
		
		var my = Input.GetAxis("Mouse Y");
		
		float deltaY = 0;
		
		if(Mathf.Abs(my) >= 1) {
			
			deltaY = my*ySensitivity;
			
		} else {
			
			// Inputs below 1 are squared with their sign kept: 0.5 gives 2.5 degrees at
			// sensitivity 10, while 2 gives 20.
			deltaY = Mathf.Sign(my)*Mathf.Pow(Mathf.Abs(my),2)*ySensitivity;
			
		}
		
		//pitching
		yAngle += deltaY;
		yAngle = Mathf.Clamp(yAngle,-60,80);
		
		var upDist = Mathf.Sin(yAngle*Mathf.Deg2Rad)*ideaDistance;
		// Raising the cosine to 0.7 keeps the camera farther back at steep pitches; at 20 degrees
		// with distance 10 the offsets are about 3.4 up and 9.6 back.
		var backDist = Mathf.Pow(Mathf.Cos(yAngle*Mathf.Deg2Rad),0.7f)*ideaDistance;
		
		var fromPos = player.transform.position+castOffset;
		var toPos = player.transform.position+-player.transform.forward*backDist+player.transform.up*upDist;
		
		var toDir = toPos-fromPos;
		
		var endPos = toPos;
		
		RaycastHit info;
		
		if(Physics.SphereCast(fromPos+toDir.normalized*radius,radius,toDir,out info,toDir.magnitude)) {
			endPos = fromPos+toDir.normalized*radius + toDir.normalized*info.distance;
		}
		
		transform.position = endPos;
		transform.LookAt(fromPos+lookOffset);
	}
	
	public void CatchCam() {
		
		var cam = GameManager.Instance.cam.transform;
		cam.parent = transform;
		cam.localPosition = Vector3.zero;
		cam.localScale = Vector3.one;
		cam.localRotation = Quaternion.identity;
	
	}
	
	public void ReleaseCam() {
		
		GameManager.Instance.cam.transform.parent = null;
	}
	
}
